/*
 * A popup page with an optional text label that sets the shared Statics.IsPopUp flag while loaded,
 * clears it when unloaded, and fades a shadow element in on appearing.
 */
using Mopups.Services;

namespace ElroTor.Views.PopUpViews;

public partial class LoadPopUp : Mopups.Pages.PopupPage
{
    public LoadPopUp()
    {
        InitializeComponent();

    }
    public LoadPopUp(string text)
    {
        InitializeComponent();
        this.lText.Text = text;
        lText.IsVisible = true;
    }
    /// <summary>
    /// This only replaces the text and does not make the label visible.
    /// </summary>
    public void ChangeText(string text)
    {
        lText.Text = text;
    }
    private void PopupPage_Unloaded(object sender, EventArgs e)
    {
        Statics.IsPopUp = false;
    }

    private void PopupPage_Loaded(object sender, EventArgs e)
    {
        Statics.IsPopUp = true;
    }


    private async void PopupPage_Appearing(object sender, EventArgs e)
    {
        await ElroTor.Services.Animations.FadeTo(shadow, 0.5, 250);
    }
}
