/*
 * Sends a membership request through the view model when the page's send button fires, but only
 * after an internet check passes. A result of 1 shrinks the main card, slides it up off screen and
 * hides it, then shows an info dialog and asks the view model to close. A result of 2 shows an
 * error dialog instead, and any other result does nothing.
 */
using ElroTor.Helpers;
using ElroTor.Services;
using ElroTor.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using static Android.Icu.Text.ListFormatter;

namespace ElroTor.Views.PanViews;

public partial class AddMembershipRequestView : ContentPage
{
    AddMembershipRequestViewModel _viewmodel;
    public AddMembershipRequestView(AddMembershipRequestViewModel vm)
    {
        InitializeComponent();
        _viewmodel = vm;
        BindingContext = vm;
        // The button's command wraps Send, so pressing it runs the whole check, request and
        // animation sequence.
        bSend.Action = new CommunityToolkit.Mvvm.Input.AsyncRelayCommand(Send);
    }
    async Task Send()
    {
        if (await App.CheckInternet(true))
        {
            int result = await _viewmodel.SendRequest();
            if (result == 1)
            {
                await Animations.ScaleTo(mainBorder, 0.5, 250);
                mainBorder.Shadow = null;
                await Animations.TranslateTo(mainBorder, 0, -1000, false, 250);
                // Adds a short pause after the 250 ms slide before the card is hidden.
                await Task.Delay(300);
                mainBorder.IsVisible = false;
                await ShowDialog.Show(
                    LocalizationHelper.GetText("RequestSentSuccessfully"),
                    LocalizationHelper.GetText("RequestReceivedMustReviewed"),
                    ShowDialog.Type.Info,
                    okText: "OK");
                // Close runs only after the awaited info dialog completes.
                await _viewmodel.Close();
            }
            else if (result == 2)
            {
                await ShowDialog.Show(
                    LocalizationHelper.GetText("RequestNotSent"),
                    LocalizationHelper.GetText("NoInternetText"),
                    ShowDialog.Type.Error,
                    okText: "OK");
            }
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }

    private void VerticalStackLayout_SizeChanged(object sender, EventArgs e)
    {
        // Makes the scroll view measure itself again whenever the content stack changes size.
        sv.InvalidateMeasure();
    }
}
