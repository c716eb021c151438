/*
 * Sends a password reset request for the email the user enters and reports the outcome through
 * ErrorText or by moving to a confirmation page. ResetPass checks, in this order, for an empty
 * field, an invalid address, missing general info and connectivity. Only then does it call
 * ForgotPassword with the email and the gym id and namespace taken from that general info. A
 * "Success" reply closes the modal and opens SuccessfulEmailView; Back closes the modal without
 * sending anything.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ElroTor.ViewModels
{
    public partial class RecoverPasswordViewModel : ObservableObject
    {
        Api _api;
        [ObservableProperty] string email;
        [ObservableProperty] string errorText;

        public RecoverPasswordViewModel()
        {
            _api = ServiceProvider.GetService<Api>();
        }

        [RelayCommand]
        async Task Back()
        {
            // Pops only if a modal is open on the main page's stack.
            if (Application.Current.MainPage.Navigation.ModalStack.Any())
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }

        [RelayCommand]
        async Task ResetPass()
        {
            if (!string.IsNullOrEmpty(Email))
            {
                var validEmailRegex = CreateValidEmailRegex();
                var isEmailValid = validEmailRegex.IsMatch(Email);
                if (!isEmailValid)
                {
                    // The format is checked locally before any network call, so an address that
                    // fails the pattern never reaches the server.
                    ErrorText = LocalizationHelper.GetText("UnvalidEmail");
                    return;
                }
                var genIfo = await Statics.GetGeneralInfo();
                if (genIfo != null)
                {
                    // A failed connectivity check and a null reply both fall through to the
                    // no-internet message below.
                    if (await App.CheckInternet(true))
                    {
                        var result = await _api.Account.ForgotPassword(new ForgotPasswordModel(Email, genIfo.GymId, genIfo.Namespace));
                        if (result != null)
                        {
                            if (result == "Success")
                            {
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                // Hides the soft keyboard for whichever view still has focus,
                                // after the reset modal is popped and before the confirmation page
                                // is pushed.
                                if (Platform.CurrentActivity.CurrentFocus != null)
                                {
                                    Platform.CurrentActivity.HideKeyboard(Platform.CurrentActivity.CurrentFocus);
                                }
                                await Application.Current.MainPage.Navigation.PushModalAsync(new SuccessfulEmailView(true));
                            }
                            else if (result == "Имейлът не съществува." || result == "Email doesn't exist.")
                            {
                                // The server's not-found reply is matched in either of its two
                                // known languages and replaced with the app's localized text; any
                                // other reply is shown as received.
                                ErrorText = LocalizationHelper.GetText("EmailNotExist");
                            }
                            else
                            {
                                ErrorText = result;
                            }
                            return;
                        }
                    }
                    ErrorText = LocalizationHelper.GetText("NoInternetTitle");
                }
                else
                {
                    ErrorText = LocalizationHelper.GetText("SomethingWentWrong");
                }
            }
            else
            {
                ErrorText = LocalizationHelper.GetText("FieldsCannotEmpty");
            }
        }
        Regex CreateValidEmailRegex()
        {
            const string pattern = @"^(?!\.)(" +
                                   @"""([^""\r\\]|\\[""\r\\])*""" +
                                   @"|" + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*" +
                                   @")(?<!\.)" +
                                   @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
            // IgnoreCase lets uppercase letters pass the lower-case classes; a new Regex is built
            // on every call.
            return new Regex(pattern, RegexOptions.IgnoreCase);
        }
    }
}
