/*
 * Shows a freeze request bound to the given model, picks a shadow image to match the light or dark
 * theme, and closes the top modal page on tap.
 */
using ElroTor.Models;
namespace ElroTor.Views.PanViews;

public partial class ExploreFreezeRequest : ContentPage
{
	public ExploreFreezeRequest(FreezRequestModel vm)
	{
		InitializeComponent();

		BindingContext = vm;
		if (App.Current.UserAppTheme == AppTheme.Light)
		{
			iShodow.Source = ImageSource.FromFile("shodow.png");
		}
		else
		{
			iShodow.Source = ImageSource.FromFile("shadow_dark.png");
		}
	}

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
		// With no modal page open, a tap does nothing.
		if (Navigation.ModalStack.Any())
		{
			await Navigation.PopModalAsync();
		}
    }
}
