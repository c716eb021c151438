/*
 * Login page that binds to its injected view model, delays its login grid animation briefly after
 * appearing, and asks both entries to hide the soft keyboard on tap.
 */
#pragma warning disable CS0414
using CommunityToolkit.Mvvm.Input;
using ElroTor.Services;
using ElroTor.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Threading;
using System.Threading.Tasks;

namespace ElroTor.Views
{
    public partial class LoginView : ContentPage
    {
        public LoginView(LoginViewModel vm)
        {
            InitializeComponent();

            BindingContext = vm;
        }

        private async void ContentPage_Appearing(object sender, System.EventArgs e)
        {
            // The half-second pause runs before the animation call starts.
            await Task.Delay(500);
            await Animations.FadeTo(loginGrid, 1, 500);
        }

        private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            // Either entry may hold focus, so both are asked; the returned tasks are not awaited.
            eUserName.HideSoftInputAsync(CancellationToken.None);
            ePassword.HideSoftInputAsync(CancellationToken.None);
        }

    }
}
