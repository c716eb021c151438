using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using ElroTor.CustomControls;
using ElroTor.ObjectModels;
using ElroTor.Resources.Fonts;
using ElroTor.Services.Network;
using ElroTor.Services.Popup;
using ElroTor.ViewModels;
using ElroTor.ViewModels.MemberShipRequestViewModals;
using ElroTor.Views.PopUpViews;

namespace ElroTor.Views.PanViews;

public partial class AddMembershipRequestView : ContentPage
{
    /// <summary>
    /// Code-behind for the membership request page; layout and bindings come from the markup, so
    /// this constructor adds no setup of its own.
    /// </summary>
    public AddMembershipRequestView()
    {
        // Must run first, since named elements from the markup exist only after this call.
        InitializeComponent();

    }
}
