/*
 * A two-option tab strip whose bindable IsChecked flag, set by either tap handler or a binding,
 * slides the selector and enlarges the chosen side's label. A change to the property fires the
 * static callback, which awaits ChangeChecked; that method runs the slide first and then scales
 * both labels together.
 */
using CommunityToolkit.Maui.Core.Extensions;
using ElroTor.Services;
using ElroTor.Views.PopUpViews;
using System.Threading.Tasks;

namespace ElroTor.Views.CustomControls;

public partial class HistoryTabs : ContentView
{
    public static readonly BindableProperty IsCheckedProperty =
    BindableProperty.Create(
        nameof(IsChecked),
        typeof(bool),
        typeof(HistoryTabs),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnIsCheckedPropertyPropertyChanged);

    private static async void OnIsCheckedPropertyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        HistoryTabs tabs = (HistoryTabs)bindable;
        if (newvalue != null && tabs != null)
        {
            await tabs.ChangeChecked();
        }
    }

    public bool IsChecked
    {
        get { return (bool)GetValue(IsCheckedProperty); }
        set { SetValue(IsCheckedProperty, value); }
    }

    public HistoryTabs()
    {
        InitializeComponent();

        // Half the screen width in device-independent units, minus 10; for example, 1080 px at
        // density 2.75 gives 1080 / 2.75 / 2 - 10 ≈ 186.4.
        bSelector.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 2 - 10;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Setting an unchanged value raises no property change, so repeated taps do not re-run the
        // animation.
        IsChecked = true;
    }

    private void TapGestureRecognizer_Tapped_1(object sender, TappedEventArgs e)
    {
        IsChecked = false;
    }

    private async Task ChangeChecked()
    {
        if(IsChecked)
        {
            // Shifts the selector by its own rendered width onto the second half; the false branch
            // returns it to zero.
            await Animations.TranslateTo(bSelector, bSelector.Width, 0);
            await Animations.RunTogether(
                Animations.ScaleTo(lmembership, 1.1),
                Animations.ScaleTo(lservices, 1));
        }
        else
        {
            await Animations.TranslateTo(bSelector, 0, 0);
            await Animations.RunTogether(
                Animations.ScaleTo(lservices, 1.1),
                Animations.ScaleTo(lmembership, 1));
        }
    }
}
