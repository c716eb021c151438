using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserProfileView : CaruselPage
{
}
