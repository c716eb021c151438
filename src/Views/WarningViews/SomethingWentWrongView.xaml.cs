/*
 * Shows a failure page whose button swaps in a new start shell and reruns the supplied login
 * callback, while its close control ends the process.
 */
using ElroTor.Shells;

namespace ElroTor.Views.WarningViews;
public partial class SomethingWentWrongView : ContentPage
{
    Action _login;
    public SomethingWentWrongView(Action login)
    {
        InitializeComponent();
        logo.Source = Statics.Logo;
        _login = login;
        bClose.Action = new(Close);
    }

    private void Button_Pressed(object sender, EventArgs e)
    {
        // The start shell is installed before the login callback runs.
        App.Current.MainPage = new StartShell();
        _login.Invoke();
    }

    private async Task Close()
    {
        System.Environment.Exit(0);
        await Task.Delay(100);
    }
}
