/*
 * Binds the profile image and email label to user model properties.
 */
using Microsoft.Maui.Controls;
using ElroTor.Views.CustomControls;
using ElroTor.Models;

namespace ElroTor.Views;

public partial class UserProfileView : CaruselPage
{
    /// <summary>
    /// No source is given, so values resolve against each control's BindingContext whenever one is
    /// set.
    /// </summary>
    private void LoadUserData()
    {
        // ProfileImage.Bindings
        ProfileImage.SetBinding(Image.SourceProperty, new Binding(nameof(UserModel.ProfilPicture)));

        // EmailLabel.Bindings
        EmailLabel.SetBinding(Label.TextProperty, new Binding(nameof(UserModel.Email)));
    }
}
