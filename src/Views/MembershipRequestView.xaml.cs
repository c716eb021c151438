/*
 * Code-behind for a compiled XAML page that builds its controls, then binds them to the membership
 * request view model passed in.
 */
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Controls.Xaml;

namespace ElroTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipRequestView : CustomPage
    {
        public MembershipRequestView(MembershipRequestViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
