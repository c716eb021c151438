/*
 * Page bound to the view model it is given; a tap gesture closes the top modal page.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Views;
using ElroTor.ViewModels;

using Microsoft.Maui.Handlers;

namespace ElroTor.Views.PanViews;

public partial class WaiversListPan : ContentPage
{
	public WaiversListPan(WaiversListPanModel vm)
	{
		InitializeComponent();
		BindingContext = vm;

       
	}

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
		// The tap does nothing unless some modal page is open.
		if(this.Navigation.ModalStack.Any())
		{
			await this.Navigation.PopModalAsync();
		}
    }
}
