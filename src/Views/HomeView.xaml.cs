using ElroTor.Extensions;
using ElroTor.Helpers;
using ElroTor.Services.Interfaces;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Controls.Shapes;

namespace ElroTor.Views;

public partial class HomeView : CaruselPage
{
	public HomeView(HomeViewModel vm, ISubscriptionPurchaseService subscriptionPurchaseService)
	{
		// The binding context is set before InitializeComponent, so bindings created while the
		// XAML loads resolve against the view model.
		BindingContext = vm;
		InitializeComponent();
		InitTopMenuButtons([TopMenuButton.Logout, TopMenuButton.Profile, TopMenuButton.Complaint, TopMenuButton.Logo]);

		_btnMainMenuFooterHome.SetIsChecked(true);
		// The manage button uses the view model's ManageSubscriptionsCommand.
		_btnMembershipManage.Command = vm.ManageSubscriptionsCommand;
		_masterPageMenuFooter = _btnMainMenuFooterHome;
		_masterPage = _btnMainMenuMembernButtonsHome;
		_btnMyProfile.IsVisible = false;
	}
}
