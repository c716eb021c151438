/*
 * Start page shown while the app loads. On each appearance it starts the logo animation without
 * awaiting it, then sets the Android navigation bar to white in the Light theme or dark grey
 * otherwise. The bar colour is therefore applied right away while the logo is still rising and
 * scaling.
 */
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

using ElroTor.Services;

namespace ElroTor.Shells;

public partial class StartShell : ContentPage
{
	public StartShell()
	{
		InitializeComponent();
        iLogo.Source = Statics.Logo;
    }

    #region Methods

    private async void AnimateLogo()
    {
        var tLogoRise = iLogo.TranslateTo(0, -100, 500);

        var tLogoScale = iLogo.ScaleTo(1, 250);

        // The loading indicator is shown only after both the rise and the scale animations finish.
        await Task.WhenAll(tLogoRise, tLogoScale);
        
        aiLoad.IsVisible = true;
        aiLoad.IsRunning = true;
    }

    #endregion

    #region Event Handlers

    private void pStart_Appearing(object sender, EventArgs e)
    {
       AnimateLogo();

       if (Application.Current.UserAppTheme == AppTheme.Light)
       {
           Platform.CurrentActivity.Window.SetNavigationBarColor(Color.FromRgb(255,255,255).ToAndroid());
       }
       else
       {
           Platform.CurrentActivity.Window.SetNavigationBarColor(Color.FromRgb(42, 42, 42).ToAndroid());
       }
    }

    #endregion
}
