/*
 * Shows a no-connection page whose buttons quit the app, open its system settings, or retry by
 * swapping in a new start shell and invoking the caller's login callback.
 */
using ElroTor.Shells;
using CommunityToolkit.Mvvm.Input;

namespace ElroTor.Views.WarningViews;

public partial class NoInternetView : ContentPage
{
    Action _login;
	public NoInternetView(Action login)
	{
		InitializeComponent();
        logo.Source = Statics.Logo;
        _login = login;
        bClose.Action = new AsyncRelayCommand(Close);
        bSettings.Action = new AsyncRelayCommand(OpenSettings);
    }

    private void Button_Pressed(object sender, EventArgs e)
    {
        Application.Current.MainPage = new StartShell();
        _login.Invoke();
    }

    async Task Close()
    {
        // Exit ends the process, so the delay below is never reached.
        Environment.Exit(0);

        await Task.Delay(100);
    }

    async Task OpenSettings()
    {
        AppInfo.Current.ShowSettingsUI();

        await Task.Delay(100);
    }
}
