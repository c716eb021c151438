/*
 * Page code-behind that loads its XAML-defined layout, then binds it to the view model passed in.
 */
using ElroTor.ViewModels;

namespace ElroTor.Views;

public partial class MembershipRequestHistoryView : Views.CustomControls.CustomPage
{
    public MembershipRequestHistoryView(MembershipRequestHistoryViewModel vm)
    {
        InitializeComponent();
        this.BindingContext = vm;
    }
}
