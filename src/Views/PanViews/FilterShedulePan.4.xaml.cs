using ElroTor.Helpers;
using ElroTor.Services;
using ElroTor.Views.Dashboard.Nutrition;
using ElroTor.Views.Dashboard.Strength;
using Microsoft.Maui.Platform;
using PanCardView;
using PanCardView.Processors;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
    /// <summary>
    /// Builds the page from its XAML; named controls are null until InitializeComponent has run.
    /// </summary>
    public FilterShedulePan()
    {
        this.InitializeComponent();
    }
}
