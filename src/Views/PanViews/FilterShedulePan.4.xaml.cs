using ElroTor.Helpers;
using ElroTor.Services;
using Microsoft.Maui.Platform;
using PanCardView;
using PanCardView.Processors;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
}
