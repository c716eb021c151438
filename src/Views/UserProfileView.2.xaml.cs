using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserProfileView : CaruselPage
{
    /// <summary>
    /// Base type CaruselPage is used as named; the swipeable pages come from the XAML.
    /// </summary>
    public UserProfileView()
    {
        // Builds the XAML-declared children; nothing on this page exists before this call.
        InitializeComponent();
    }
}
