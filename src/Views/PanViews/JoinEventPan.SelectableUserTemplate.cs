/*
 * Builds the list-item template for selectable users: each row's selection state comes from its
 * own item, while its color and action come from an enclosing ExplorEventViewModel.
 */
using CommunityToolkit.Maui.Behaviors;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Mopups.Pages;

namespace ElroTor.Views.PanViews;

public partial class JoinEventPan : ContentPage
{
	private static DataTemplate CreateSelectableUserTemplate()
	{
		return new DataTemplate(() =>
		{
			var user = new SelctableUser();

			// Searches ancestors for the first binding context of type ExplorEventViewModel, so
			// every row shares its reservation color.
			user.SetBinding(SelctableUser.BackColorProperty,
				new Binding("Reservation.BackColor",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExplorEventViewModel))));

			// Without a source, this binds to the row's own item.
			user.SetBinding(SelctableUser.IsSelectedProperty, new Binding("IsSelected"));

			// Every row invokes the same ancestor command.
			user.SetBinding(SelctableUser.ActionProperty,
				new Binding("SelectUserCommand",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExplorEventViewModel))));

			return user;
		});
	}
}
