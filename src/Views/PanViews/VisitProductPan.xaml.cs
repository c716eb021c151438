/*
 * Page bound to a supplied VisitProductsModel; a tap pops the topmost modal page, if any.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using System.Linq;

namespace ElroTor.Views.PanViews;

public partial class VisitProductPan : ContentPage
{
	public VisitProductPan(VisitProductsModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
	private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		// The check makes taps do nothing when no modal page is open.
		if (Navigation.ModalStack.Any())
		{
			await Navigation.PopModalAsync();
		}
	}
}
