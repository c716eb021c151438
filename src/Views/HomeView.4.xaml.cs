using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

public partial class HomeView : CaruselPage
{
}
