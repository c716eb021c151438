/*
 * A toggle control built on a Grid. Setting IsChecked recolors the track (bBackground) and slides
 * the knob (bRadio) to 17 when checked or 0 when unchecked. Setting ErrorCheck to true shakes the
 * knob around its resting spot and then clears the flag. Action is passed on to the TapGesture's
 * command.
 */
using System.Windows.Input;

namespace ElroTor.Views.CustomControls;

public partial class Switch : Grid
{
    /// <summary>
    /// The default mode is OneWayToSource, so a binding pushes this control's value out to the
    /// source and does not read it in.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty =
      BindableProperty.Create("IsChecked", typeof(bool), typeof(Switch), false, BindingMode.OneWayToSource, null, OnIsCheckedPropertyChanged);

    public static readonly BindableProperty ErrorCheckProperty =
      BindableProperty.Create("ErrorCheck", typeof(bool), typeof(Switch), false, BindingMode.OneWayToSource, null, OnErrorCheckPropertyChanged);

    public static readonly BindableProperty ActionProperty =
            BindableProperty.Create("Action", typeof(ICommand), typeof(Switch), null, BindingMode.OneWay, null, OnActionPropertyChanged);

    /// <summary>
    /// The default is read from the "Primary" resource once, when this static field is initialized.
    /// </summary>
    public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create("CheckedColor", typeof(Microsoft.Maui.Graphics.Color), typeof(Switch), Services.Resources.Get<Color>("Primary"), BindingMode.OneWay, null, null);


    /// <summary>
    /// The callback is async void because BindableProperty callbacks return void, so the animation
    /// runs unawaited.
    /// </summary>
    private static async void OnIsCheckedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var Switch = (Switch)bindable;
        if (newvalue != null && Switch != null)
        {
            if ((bool)newvalue)
            {
                await Switch.SetControl(Switch.CheckedColor, 17);
            }
            else
            {
                // Unchecked always uses this fixed light grey, whatever CheckedColor is.
                await Switch.SetControl(new Microsoft.Maui.Graphics.Color(219, 219, 219), 0);
            }
        }
    }
    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }


    /// <summary>
    /// Only a change to true plays the shake; when ShowError sets the flag back to false, this
    /// callback runs again and does nothing.
    /// </summary>
    private static async void OnErrorCheckPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var Switch = (Switch)bindable;
        if (newvalue != null && Switch != null && (bool)newvalue)
        {
            await Switch.ShowError();
        }
    }
    public bool ErrorCheck
    {
        get => (bool)GetValue(ErrorCheckProperty);
        set => SetValue(ErrorCheckProperty, value);
    }


    public ICommand Action
    {
        get => (ICommand)GetValue(ActionProperty);
        set => SetValue(ActionProperty, value);
    }
    private static void OnActionPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var Switch = (Switch)bindable;
        if (newvalue != null && Switch != null)
        {
            // A null command is skipped, so the tap gesture keeps its previous command.
            Switch.TapGesture.Command = ((ICommand)newvalue);
        }
    }


    public Microsoft.Maui.Graphics.Color CheckedColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(CheckedColorProperty);
        set => SetValue(CheckedColorProperty, value);
    }


    //Constructor
    public Switch() => InitializeComponent();
    /// <summary>
    /// The color changes at once, then the knob moves horizontally over 200 ms.
    /// </summary>
    async Task SetControl(Color color, double x)
    {
        bBackground.BackgroundColor = color;
        await Services.Animations.TranslateTo(bRadio, x, 0, false, 200);
    }
    /// <summary>
    /// Shakes between 22 and 17 when checked, or between 5 and 0 when unchecked, four 150 ms steps,
    /// about 600 ms in all, ending where the knob rests.
    /// </summary>
    async Task ShowError()
    {
        if (IsChecked)
        {
            await Services.Animations.TranslateTo(bRadio, 22, 0, false, 150);
            await Services.Animations.TranslateTo(bRadio, 17, 0, false, 150);
            await Services.Animations.TranslateTo(bRadio, 22, 0, false, 150);
            await Services.Animations.TranslateTo(bRadio, 17, 0, false, 150);
        }
        else
        {
            await Services.Animations.TranslateTo(bRadio, 5, 0, false, 150);
            await Services.Animations.TranslateTo(bRadio, 0, 0, false, 150);
            await Services.Animations.TranslateTo(bRadio, 5, 0, false, 150);
            await Services.Animations.TranslateTo(bRadio, 0, 0, false, 150);

        }
        // Clearing the flag lets a later true raise a change and shake again.
        ErrorCheck = false;
    }
}
