/*
 * Shows a session-expired page that, once constructed, resets stored login and gym preferences and
 * removes the saved password; its close command exits the process, while the press handler logs
 * out through App.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Resources.Language;

namespace ElroTor.Views.WarningViews;

public partial class SessionExpiredView : ContentPage
{
	public SessionExpiredView()
	{
		InitializeComponent();

		logo.Source = Statics.Logo;
		bClose.Action = new AsyncRelayCommand(Close);

        //set preferences to default
        Preferences.Set("IsFingerprinSet", false);
        Preferences.Set("PinCode", "");
        Preferences.Set("email", "");
        // The password is kept in secure storage rather than Preferences, so it is removed there.
        SecureStorage.Default.Remove("password");
        Preferences.Set("SavedGym", -99);
        Preferences.Set("DefaultMembership", "");
        Preferences.Set("SelectedGymId", -1);
        Preferences.Set("DefaultCalendar", -1);
        Preferences.Set("DefaultCalendarName", "");
    }

    async void Button_Pressed(object sender, EventArgs e)
    {
        await App.Logout();
    }

    async Task Close()
    {
        System.Environment.Exit(0);
        await Task.Delay(100);
    }
}
