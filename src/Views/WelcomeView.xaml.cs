/*
 * Shows a branded welcome page whose login and register buttons are wired in the constructor. The
 * page fades the logo in each time it appears, but waits 1.5 seconds first only on the first
 * appearance. Login hides the buttons, scales and lifts the logo, then pushes the login page
 * without a platform animation. Register opens a web portal modally, built from general info, and
 * does nothing when that info is null.
 */
using CommunityToolkit.Maui.Core;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.ViewModels;

namespace ElroTor.Views
{
    public partial class WelcomeView : ContentPage
    {
        /// <summary>
        /// Set on the first appearance so the 1500 ms start delay runs only once.
        /// </summary>
        private bool _loaded = false;
        public WelcomeView()
        {
            InitializeComponent();
            lWellcomeTo.Text = $"{LocalizationHelper.GetText("WelcomeTitle")}{Statics.GymName}";
            logo.Source = Statics.WhiteLogo;

            bLogin.Action   = new CommunityToolkit.Mvvm.Input.AsyncRelayCommand(Login);
            bRegister.Action = new CommunityToolkit.Mvvm.Input.AsyncRelayCommand(Registration);

        }

        private async Task Login()
        {
            await TransitionAnimation();
        }

        private async Task Registration()
        {
            GeneralInfoModel info = await Statics.GetGeneralInfo();
            if (info != null)
            {
                // The portal URL carries the base URL, namespace and gym id, with
                // registerView=true.
                WebPortalView viewWeb = new($"{info.BaseUrl}account/IndexV2?nameSpace={info.Namespace}&gymId={info.GymId}&registerView=true");
                await Navigation.PushModalAsync(viewWeb);
            }
        }
        private async Task FirstAnimations()
        {
            // setting visibility
            logo.IsVisible = true;
            stText.IsVisible = true;
            bLogin.IsVisible = true;
            bRegister.IsVisible = true;
            // setting up the values
            logo.Source = Statics.WhiteLogo;
            // These values undo the scale and -190 offset left by TransitionAnimation, so
            // returning from login replays the fade from the start.
            logo.Opacity = 0;
            center.Scale = 0;
            logo.TranslationY = 0;
            logo.Scale = 1;

            await Animations.FadeTo(logo, 1, 250);
            await Task.Delay(250);
        }

        private async Task TransitionAnimation()
        {
            // The text and buttons are hidden before the zoom so only the logo moves.
            stText.IsVisible = false;
            bLogin.IsVisible = false;
            bRegister.IsVisible = false;

            // Setting the statusstyle / Color statusbar
            SetStatusBarStyle.Set(Services.Resources.Get<Color>("White"), Statics.StatusStyle);
            // Getting login viwe
            LoginView loginView = new(new LoginViewModel(ServiceProvider.GetService<Api>()));

            logo.Source = Statics.Logo;

            // animation
            await Animations.RunTogether(Animations.ScaleTo(center, 15, 300), Animations.ScaleTo(logo, 1.3, 250), Animations.TranslateTo(logo, 0, -190, false, 250));
            // The pause after the animations lets the final frame show before the login page is
            // pushed with animation off.
            await Task.Delay(250);
            await Navigation.PushAsync(loginView, false);
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // If has not ben loaded before load with delay
            if (!_loaded)
            {
                await Task.Delay(1500);
            }
            _loaded = true;
            await FirstAnimations();
        }

        private void ContentPage_NavigatedTo(object sender, NavigatedToEventArgs e)
        {
            // Each time this page is navigated to, it restores the Primary status bar colour after
            // the White one set when leaving for login.
            SetStatusBarStyle.Set(Services.Resources.Get<Color>("Primary"), StatusBarStyle.LightContent);

        }
    }
}
