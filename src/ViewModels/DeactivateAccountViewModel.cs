/*
 * Deactivates the signed-in account once the user types the confirmation word. A match calls the
 * account API with the current user's client, card and email details plus two localized strings. A
 * result of 1 shows a success dialog and then logs out, while any other result shows a failure
 * dialog. Without the word it only sets the error text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Resources.Language;
using ElroTor.Services;

namespace ElroTor.ViewModels;

public partial class DeactivateAccountViewModel : ObservableObject
{
    [ObservableProperty]
    private string errorText;

    Api _api;

    [ObservableProperty]
    private string text;

    public DeactivateAccountViewModel(Api api)
    {
        _api = api;
    }

    [RelayCommand]
    private async Task Deactivate()
    {
        // The comparison is exact and case-sensitive, so "delete" or a value with spaces is
        // rejected.
        if (!string.IsNullOrEmpty(Text) && Text == "DELETE")
        {
            var result = await _api.Account.ForgetMe(Statics.UserInfo.ClientID, Statics.UserInfo.CardID, Statics.UserInfo.Email, LocalizationHelper.GetText("Forgotten"), LocalizationHelper.GetText("user"));
            if (result == 1)
            {
                await ShowDialog.Show(LocalizationHelper.GetText("AccountDeactivateTitle"), LocalizationHelper.GetText("AccountDeactivateText"), ShowDialog.Type.Info, "OK");
                // Logout waits until the info dialog has been dismissed.
                await App.Logout();
            }
            else
            {
                await ShowDialog.Show(LocalizationHelper.GetText("AccountNotDeactivateTitle"), LocalizationHelper.GetText("AccountNotDeactivateText"), ShowDialog.Type.Info, "OK");
            }
        }
        else
        {
            ErrorText = LocalizationHelper.GetText("ToConfirmDeactivate");
        }
    }
}
