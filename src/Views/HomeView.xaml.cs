using ElroTor.Helpers;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Controls.Shapes;

namespace ElroTor.Views;

public partial class HomeView : CaruselPage
{
}
