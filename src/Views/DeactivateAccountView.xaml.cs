/*
 * Builds the page's XAML content, then uses the view model passed to the constructor as its
 * binding context.
 */
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

public partial class DeactivateAccountView : CustomPage
{
    public DeactivateAccountView(DeactivateAccountViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
