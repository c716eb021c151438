/*
 * Confirmation page whose title, body and skip-button texts come from localization keys picked by
 * the isForgot flag. Back button, bClose and the close handlers all pop the top modal, and only
 * when the modal stack is non-empty. One handler opens the mail app and shows a short toast if
 * that throws. Another closes this page, then pushes RecoverPasswordView after a delay.
 */
using ElroTor.Helpers;
using ElroTor.Services.EmailServices;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace ElroTor.Views;

public partial class SuccessfulEmailView : ContentPage
{
    public SuccessfulEmailView(bool isForgot)
    {
        InitializeComponent();
        if(isForgot)
        {
            lTitle.Text = LocalizationHelper.GetText("ChekEmailTitle");
            lText.Text = LocalizationHelper.GetText("ChekEmailText");
            bSkip.Text = LocalizationHelper.GetText("Skip");
        }
        else
        {
            lTitle.Text = LocalizationHelper.GetText("SuccessfulRegistrationTitle");
            lText.Text = LocalizationHelper.GetText("SuccessfulRegistrationText");
            bSkip.Text = LocalizationHelper.GetText("SkipOpne");
        }
        // bClose runs the same guarded pop as the button handlers.
        bClose.Action = new AsyncRelayCommand(CloseAsync);
    }

    protected override bool OnBackButtonPressed()
    {
        Close();
        // Returning true suppresses default back navigation; Close is async void, so its pop runs
        // unawaited.
        return true;
    }

    private async void Button_Pressed(object sender, EventArgs e)
    {
        await CloseAsync();
    }

    private async void Close()
    {
        // When the page is not shown modally, nothing is popped.
        if (Navigation.ModalStack.Any())
        {
            await Navigation.PopModalAsync();
        }
    }
    private async Task CloseAsync()
    {
        if (Navigation.ModalStack.Any())
        {
            await Navigation.PopModalAsync();
        }
    }

    private async void Button_Pressed_1(object sender, EventArgs e)
    {
        try
        {
            // Any exception from OpenMail, whatever its cause, ends in the NotSupported toast.
            new OpenImplementation().OpenMail();
        }
        catch
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            string text = LocalizationHelper.GetText("NotSupported");
            ToastDuration duration = ToastDuration.Short;
            double fontSize = 14;
            var toast = Toast.Make(text, duration, fontSize);
            await toast.Show(cancellationTokenSource.Token);

        }
    }

    private async void Button_Pressed_2(object sender, EventArgs e)
    {
        await CloseAsync();
        // The 500 ms wait runs off the UI thread, so the push is marshalled back through
        // MainThread.
        await Task.Run(async () =>
        {
            await Task.Delay(500);
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new RecoverPasswordView());
            });
        });
    }
}
