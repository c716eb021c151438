using Microsoft.Maui.Controls;

namespace ElroTor.Views.PopUpViews;

public partial class JoinEventPopUp : ContentPage
{
}
