using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using ElroTor.ViewModels;
using ElroTor.Views.PopUpViews;

namespace ElroTor.Views.PanViews;

public partial class AddMembershipRequestView : ContentPage
{
}
