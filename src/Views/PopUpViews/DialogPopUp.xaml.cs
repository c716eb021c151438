/*
 * Shows a modal popup with a title, a message, an icon and one or two buttons, and records in
 * Response which button closed it. When it appears, it fades the backdrop in. If animations are
 * enabled, it also starts a background pulse on eSeccond that runs while _isOpen is set. Either
 * button disables both buttons, fades the backdrop out, sets Response and pops the page. Unloading
 * sets an unanswered Response to false and clears the shared popup flag.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using Mopups.Pages;
namespace ElroTor.Views.PopUpViews;

public partial class DialogPopUp : PopupPage
{
	/// <summary>
	/// Response stays null until a button press or unloading sets it, so callers can tell an
	/// unanswered dialog from a declined one.
	/// </summary>
	public bool? Response { get; private set; }
    private bool _isOpen;
    public DialogPopUp(string Title, string Text, int type, string primaryText)
	{
		InitializeComponent();
        SetUI(Title, Text, type, primaryText);
        bPrimary.Action = new AsyncRelayCommand(bPrimary_Pressed);
        bCancel.Action = new AsyncRelayCommand(bCancel_Pressed);

    }

    private void SetUI(string Title, string Text, int type, string primaryText)
    {
        lTitle.Text = Title;
        lText.Text = Text;
        // A type outside 0 to 3 matches no case, so SetButtonsLayout never runs and the icon, the
        // button captions and the Cancel visibility keep their XAML values.
        switch (type)
        {
            case 0:
            SetButtonsLayout("\uE88E", primaryText);
            break;
            case 1:
            SetButtonsLayout("\uE000", primaryText);
            break;
            case 2:
            SetButtonsLayout("\uE887", primaryText);
            break;
            case 3:
            SetButtonsLayout("\uE894", primaryText);
            break;
        }
    }

    private void SetButtonsLayout(string image, string primaryText)
    {
        lIcon.Text = image;
        bPrimary.Text = primaryText;
        bCancel.Text = LocalizationHelper.GetText("Cancel");
        // Only an exact, case-sensitive "OK" caption hides Cancel and leaves a single-button
        // dialog.
        if (primaryText == "OK")
            bCancel.IsVisible = false;
    }

    private async Task bPrimary_Pressed()
    {
        // The buttons are disabled before the backdrop fades out, so a second tap on either one
        // during those 50 ms, or while its own press animation runs, does nothing.
        if (!bPrimary.IsEnabled)
            return;
        bPrimary.IsEnabled = false;
        bCancel.IsEnabled = false;
        await Services.Animations.RunTogether(Services.Animations.FadeTo(shadow, 0, 50), Services.Animations.FadeTo(fade, 0, 50));
        // Clearing _isOpen before popping ends the pulse loop after its current cycle.
        _isOpen = false;
        Response = true;
        await Mopups.Services.MopupService.Instance.PopAsync();
    }

    private async Task bCancel_Pressed()
    {
        if (!bCancel.IsEnabled)
            return;
        bPrimary.IsEnabled = false;
        bCancel.IsEnabled = false;
        await Services.Animations.RunTogether(Services.Animations.FadeTo(shadow, 0, 50), Services.Animations.FadeTo(fade, 0, 50));
        _isOpen = false;
        Response = false;
        await Mopups.Services.MopupService.Instance.PopAsync();
    }

    private async void PopupPage_Appearing(object sender, EventArgs e)
    {
        Statics.IsPopUp = true;
        // After a 100 ms delay, the backdrop fades to half opacity over 250 ms.
        await Task.Delay(100);
        await Services.Animations.RunTogether(Services.Animations.FadeTo(shadow, 0.5, 250), Services.Animations.FadeTo(fade, 0.5, 250));

        // A popup answered or closed during the fade-in starts no pulse.
        if (Statics.AnimationEnable && !Response.HasValue)
        {
            _isOpen = true;
            Task.Run(async () =>
            {
                // The pulse loop stops when a button handler or the popup's unloading clears
                // _isOpen; the current cycle of up to 2000 ms still finishes after that.
                while (_isOpen)
                {
                    await Services.Animations.RunTogether(Services.Animations.ScaleTo(eSeccond, 1, 1000), Services.Animations.FadeTo(eSeccond, 0, 2000));
                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        // Resetting scale to 0 and opacity to 1 on the main thread makes every
                        // cycle grow and fade from the same starting state.
                        eSeccond.Scale = 0;
                        eSeccond.Opacity = 1;
                    });
                }
            });
        }
    }

    private void PopupPage_Unloaded(object sender, EventArgs e)
    {
        // A popup closed without a button press counts as declined.
        if (!Response.HasValue) Response = false;
        _isOpen = false;
        Statics.IsPopUp = false;
    }
}
