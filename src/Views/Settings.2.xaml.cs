using ElroTor.ApiClient;
using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using ElroTor.Views.Shared.PaymentMethodsControl;
using System.Collections.ObjectModel;

namespace ElroTor.Views;

public partial class Settings : CustomPage
{
    #region Binded Properties

    public ObservableCollection<PaymentMethodModel> PaymentMethods
    {
        set
        {
            // The list is stored on User first, so the getter reads the same instance that was
            // bound.
            User.PaymentMethodsList = value;
            SetValue(PaymentMethodsProperty, value);
        } 
        get
        {
            // A null list reads as an empty collection, so bindings never get null.
            return User.PaymentMethodsList ?? new ObservableCollection<PaymentMethodModel>();
        } 
    }

    #endregion

    #region Information Box
    
    private void CloseInformationBox(object sender, TappedEventArgs e)
    {
        InformationBox.IsVisible = false;
        // Zeroing the height as well keeps the hidden box from reserving layout space.
        InformationBox.HeightRequest = 0;
    }
    #endregion

    #region Payment Methods
    
    private async void LoadPaymentMethods(object sender)
    {
        var response = await ApiService.GetPaymentMethods();
        foreach (var item in response)
        {
            // Each card's delete action is bound to this page's command, and the binding happens
            // before the list is published so no card is shown without it.
            item.DeleteTappedCommand = DeletePaymentMethodTappedCommand;
        }
        PaymentMethods = response;
    }
    
    #endregion
}
