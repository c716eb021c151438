/*
 * Shows a list of images in a swipeable full-screen popup that opens at a chosen index and closes
 * through a back control. Loading sets a shared popup flag, scrolls to the start image and darkens
 * the status bar, while unloading clears the flag and restores the bar for the app theme.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Services;
using Mopups.Pages;
using Mopups.Services;

namespace ElroTor.Views;

public partial class ImageViewerView : PopupPage
{
    private List<ImageSource> _images;
    private int _index;

    public ImageViewerView(List<ImageSource> imageSource, int index)
    {
        InitializeComponent();
        _images = imageSource;
        _index = index;
        cvImages.ItemsSource = imageSource;
        bBack.Action = new AsyncRelayCommand(GoBack);
    }

    private async Task GoBack()
    {
        await MopupService.Instance.PopAsync(true);
    }

    private void Grid_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Scale")
        {
            // Once the grid is zoomed past its normal scale, swiping is turned off so dragging a
            // zoomed image does not page to the next one.
            if ((((Grid)sender).Scale) > 1)
            {
                cvImages.IsSwipeEnabled = false;

            }
            else
            {
                cvImages.IsSwipeEnabled = true;
            }

        }
    }

    private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
    {

    }

    private async void CustomPage_Loaded(object sender, EventArgs e)
    {
        Statics.IsPopUp = true;
        await Task.Delay(100);
        // A group index of -1 means the items are not grouped.
        cvImages.ScrollTo(_index, -1, ScrollToPosition.MakeVisible, false);
        SetStatusBarStyle.Set(Microsoft.Maui.Graphics.Colors.Black, StatusBarStyle.LightContent);
    }

    private void PopupPage_Unloaded(object sender, EventArgs e)
    {
        Statics.IsPopUp = false;
        // Only an explicit Light theme gets the white bar, so Dark and Unspecified both fall to
        // the black one.
        if (Application.Current.UserAppTheme == AppTheme.Light)
        {
            SetStatusBarStyle.Set(Microsoft.Maui.Graphics.Colors.White, StatusBarStyle.DarkContent);
        }
        else
        {
            SetStatusBarStyle.Set(Microsoft.Maui.Graphics.Colors.Black, StatusBarStyle.LightContent);
        }
    }
}
