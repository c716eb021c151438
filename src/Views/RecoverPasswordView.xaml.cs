/*
 * Loads the page's markup, then binds it to a new view model.
 */
using ElroTor.ViewModels;

namespace ElroTor.Views;

public partial class RecoverPasswordView : ContentPage
{
    public RecoverPasswordView()
    {
        InitializeComponent();
        BindingContext = new RecoverPasswordViewModel();
    }
}
