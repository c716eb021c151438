/*
 * Shows a warning page for an unconfirmed email, with buttons to quit the app, open a mail app or
 * log out. The constructor binds each button's Action to an async command and stores a login
 * callback, which Button_Pressed runs after making StartShell the main page.
 */
using ElroTor.Services.EmailServices;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;

using ElroTor.Shells;

namespace ElroTor.Views.WarningViews;

public partial class NoConfirmedEmailView : ContentPage
{
    private Action _login;
    public NoConfirmedEmailView(Action login)
	{
		InitializeComponent();

        logo.Source = Statics.Logo;
        _login = login;
        bClose.Action = new AsyncRelayCommand(Close);
        bOpenMail.Action = new AsyncRelayCommand(() => OpenEmail());
        bLogout.Action = new AsyncRelayCommand(Logout);

    }

    private void Button_Pressed(object sender, EventArgs e)
    {
        Application.Current.MainPage = new StartShell();
        _login.Invoke();
    }

    private async Task Close()
    {
        Environment.Exit(0);
        await Task.Delay(100);
    }

    private async Task OpenEmail()
    {
        try
        {

            new OpenImplementation().OpenMail();
        }
        catch
        {
            // Any exception from opening the mail app leads here, and the user gets a short toast
            // with the localized "NotSupported" text instead.
            var cancellationTokenSource = new CancellationTokenSource();
            var text = LocalizationHelper.GetText("NotSupported");
            var duration = CommunityToolkit.Maui.Core.ToastDuration.Short;
            var fontSize = 14;
            var toast = Toast.Make(text, duration, fontSize);

            await toast.Show(cancellationTokenSource.Token);
        }
    }

    private async Task Logout()
    {
        await App.Logout();
    }
}
