/*
 * Code-behind for a carousel page that creates its own view model as binding source and animates a
 * tapped card's border by shrinking, flipping and restoring it.
 */
using AlohaKit.Animations;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Resources.Language;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;
using PanCardView.EventArgs;

namespace ElroTor.Views;

public partial class HistoryView : CaruselPage
{
    private HistoryViewModel _historyViewModel;
    public HistoryView()
    {
        InitializeComponent();

        _historyViewModel = new HistoryViewModel();
        BindingContext = _historyViewModel;
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Both casts assume the tapped element is a Grid directly inside a Border; any other
        // layout throws here.
        var frontFram = (Grid)sender;
        var border = (Border)frontFram.Parent;
        await Animations.ScaleTo(border, 0.8, 250);
        await Animations.Flip(border, FlipAnimation.FlipDirection.Left, "250");
        // Keeps the flipped card at 0.8 scale for half a second before growing back.
        await Task.Delay(500);
        await Animations.ScaleTo(border, 1, 250);
    }
}
