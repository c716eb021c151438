/*
 * Fills a modal page with the current user's details and a code built from their IDs, animates the
 * page in on load, and pops it when the close button fires.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Services;

namespace ElroTor.Views.PanViews;

public partial class UserCodePan : ContentPage
{
    public UserCodePan()
    {
        InitializeComponent();

        // Runs after InitializeComponent, which creates the controls it fills.
        SetInfo();

        bClose.Action = new AsyncRelayCommand(Close);
    }

    void SetInfo()
    {
        lName.Text = Statics.UserInfo.FirstName + " " + Statics.UserInfo.LastName;
        lEmail.Text = Statics.UserInfo.Email;

        Avatar.ImageSource = Statics.UserInfo.ProfilPicture;
        // Each ID is wrapped in braces, so client 5 and card 12 give "{5}{12}".
        userCode.Value = "{" + Statics.UserInfo.ClientID.ToString() + "}" + "{" + Statics.UserInfo.CardID.ToString() + "}";
    }

    async void ContentPage_Loaded(object sender, EventArgs e)
    {
        await Animations.ScaleTo(acrilic, 1, 250);
        await Task.Delay(100);
        await Animations.TranslateTo(mainGrid, 0, 0, false, 250);
    }

    async Task Close()
    {
        await this.Navigation.PopModalAsync();
    }
}
