using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

/// <summary>
/// The member's own and shared memberships, the count of upcoming ones and the way to buy a new one.
/// </summary>
public partial class ManageMembershipView : CustomPage
{
	public ManageMembershipView(ManageMembershipViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
