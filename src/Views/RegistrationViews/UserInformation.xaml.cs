/*
 * Partial view whose constructor only builds its XAML-defined controls through
 * InitializeComponent.
 */
using ElroTor.Resources.Language;

namespace ElroTor.Views.RegistrationViews;

public partial class UserInformation : ContentView
{
    public UserInformation()
    {
        InitializeComponent();
    }
}
