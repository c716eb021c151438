/*
 * Backs a login screen with bound fields and commands for signing in, registering, recovering a
 * password and toggling developer mode. Login checks that both fields are filled, hands the model
 * to App.Login, and turns the integer status it returns into localized error text, or on success
 * stores the credentials. Register and RecoverPassword open modal pages on the current main page.
 * EnableDeveloper keeps a tap count on the instance between calls, so only repeated taps reach the
 * password prompt.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using Newtonsoft.Json;
using ElroTor.Views;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.ApplicationModel;
using System.Net.Mime;

namespace ElroTor.ViewModels
{
    public partial class LoginViewModel : ObservableObject
    {
        /// <summary>
        /// Each field marked this way gets a generated public property with change notification,
        /// such as Logo and ErrorText, and the view binds to those.
        /// </summary>
        [ObservableProperty]
        ImageSource logo;
        [ObservableProperty]
        string gymName;
        [ObservableProperty]
        LoginModel loginModel;
        [ObservableProperty]
        string errorText;
        [ObservableProperty]
        bool executeLogin;

        Api _api;

        public LoginViewModel(Api api)
        {
            this.Logo = Statics.Logo;
            // The year is read once, at construction.
            this.GymName = $"RalnoLix. ©{DateTime.Now.Year}.";
            _api = api;

            // A fresh model means the bound UserName and Password start empty and are never null
            // when Login reads them.
            LoginModel = new LoginModel();
        }

        [RelayCommand]
        async Task Login()
        {
            // Blank or whitespace-only input makes no call and only sets the error text.
            if (!string.IsNullOrWhiteSpace(LoginModel.UserName) && !string.IsNullOrWhiteSpace(LoginModel.Password))
            {
                // The flag is set before the call, so it stays set even when login fails.
                Statics.IsFromLogin = true;

                var result = await App.Login(LoginModel);
                
                switch (result)
                {
                    case 0: //Success
                        

                        // On success the user name goes to plain preferences and the password to
                        // SecureStorage.
                        Preferences.Set("email", LoginModel.UserName);
                        await SecureStorage.Default.SetAsync("password", LoginModel.Password);

                        // Success also overwrites the fingerprint, PIN, saved gym and default
                        // membership preferences with reset values: false, empty strings and -99
                        // for the gym.
                        Preferences.Set("IsFingerprinSet", false);
                        Preferences.Set("PinCode", "");
                        Preferences.Set("SavedGym", -99);
                        Preferences.Set("DefaultMembership", "");

                        break;
                    case -1: //Yanlış şifre
                        SetError(LocalizationHelper.GetText("WrongUsernamePasswordTitle"));
                        break;
                    case -2: //Bağlantı hatası
                        SetError(LocalizationHelper.GetText("NoInternetTitle"));
                        break;
                    case -3: //Sunucu hatası
                        SetError(LocalizationHelper.GetText("SomethingWentWrong"));
                        break;
                    case -4:    //Onaylanmamış Mail
                        SetError(LocalizationHelper.GetText("NoConfirmedEmailWarining"));
                        break;
                    // Any other code leaves ErrorText as it was.
                    default:
                        break;
                }
            }
            else
                SetError(LocalizationHelper.GetText("FieldsCannotEmpty"));
        }

        [RelayCommand]
        async Task SetExecute()
        {
            // Only ever sets the flag to true.
            ExecuteLogin = true;
            await Task.Delay(0);
        }

        /// <summary>
        /// Errors surface only through the bound ErrorText, and a later successful login does not
        /// clear it.
        /// </summary>
        void SetError(string text)
        {
            this.ErrorText = text;
        }

        [RelayCommand]
        async Task Register()
        {
            // When no general info is returned, nothing opens. Otherwise the register URL joins
            // BaseUrl, Namespace and GymId.
            var model = await Statics.GetGeneralInfo();

            if (model is not null)
            {
                WebPortalView webPortalPage = new WebPortalView($"{model.BaseUrl}account/IndexV2?nameSpace={model.Namespace}&gymId={model.GymId}&registerView=true");
                await Application.Current.MainPage.Navigation.PushModalAsync(webPortalPage);
            }
        }

        [RelayCommand]
        async Task RecoverPassword()
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new RecoverPasswordView());
        }

        /// <summary>
        /// Counts taps across calls while developer mode is off.
        /// </summary>
        int _taps;

        [RelayCommand]
        async Task EnableDeveloper()
        {
            if (!Statics.IsDeveloperMode)
            {
                // Taps 1 to 10 only raise the count to 10. The 11th tap resets it to 0 and shows
                // the prompt.
                if (_taps < 10)
                {
                    _taps++;
                    return;
                }

                _taps = 0;

                string pass = await Application.Current.MainPage.DisplayPromptAsync("Enable developer mode?", "Enter password for developer", "Enable", "Cancel", "Enter password");

                // A wrong or cancelled entry leaves the mode off, and because the count was
                // already reset, 11 more taps are needed.
                if (pass == "DEVELOPER_PASSWORD_PLACEHOLDER")
                {
                    Statics.IsDeveloperMode = true;
                    var toast = Toast.Make("Developer mode is enbled.", ToastDuration.Short, 14);
                    var cts = new CancellationTokenSource();
                    await toast.Show(cts.Token);
                    // Saved in preferences as well as in Statics.
                    Preferences.Set("IsDeveloper", true);
                }

            }
            else
            {
                // When the mode is already on, a single tap turns it off with no prompt.
                Statics.IsDeveloperMode = false;
                var toast = Toast.Make("Developer mode is disabled.", ToastDuration.Short, 14);
                var cts = new CancellationTokenSource();
                await toast.Show(cts.Token);
                Preferences.Set("IsDeveloper", false);
            }
        }
    }
}
