/*
 * Code-behind for a MAUI page bound to its injected view model: tapping a membership's grid sets
 * its IsFlipped false, then true one second later.
 */
using ElroTor.Models;
using ElroTor.Resources.Language;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Layouts;
using System.Threading.Tasks;

namespace ElroTor.Views;

public partial class UpcomingMembershipsView : CustomPage
{
	public UpcomingMembershipsView(UpcomingMembershipsViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
		// The handler only works on a Grid whose BindingContext is a MembershipModel; otherwise
		// either cast throws InvalidCastException.
		var grid = (Grid)sender;
		var membership = (MembershipModel)grid.BindingContext;

		membership.IsFlipped = false;

		await Task.Delay(1000);

		membership.IsFlipped = true;
    }
}
