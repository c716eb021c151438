using ElroTor.Models;
using ElroTor.Services;
using Mopups.Pages;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
}
