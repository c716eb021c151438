using ElroTor.Models;
using ElroTor.ViewModels;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
}
