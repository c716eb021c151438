/*
 * Code-behind that only loads the XAML layout of this view.
 */
using ElroTor.Services;

namespace ElroTor.Views.CustomControls;

public partial class PullToRefresh : ContentView
{
    public PullToRefresh()
    {
        InitializeComponent();
    }
}
