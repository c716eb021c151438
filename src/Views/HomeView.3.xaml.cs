using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using Mopups.Services;
using Microsoft.Maui.Controls;

namespace ElroTor.Views;

public partial class HomeView : CaruselPage
{
}
