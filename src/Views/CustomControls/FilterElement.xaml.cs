/*
 * A tappable, selectable element on a Border: the bindable Icon and Text copy their values into
 * the labels lIcon and lText, while IsSelected and BackColor set the look of elips and of the
 * lIcon/lSelect labels. Changing IsSelected swaps the fill of elips and which label is visible,
 * then runs a flip animation on gIcon. A tap runs the bound Action command with the control's
 * BindingContext.
 */
using AlohaKit.Animations;
using Microsoft.Maui.Controls.Shapes;
using System.Windows.Input;
using static AlohaKit.Animations.FlipAnimation;

namespace ElroTor.Views.CustomControls;

public partial class FilterElement : Border
{
    public FilterElement()
    {
        InitializeComponent();
    }

    public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(string), typeof(FilterElement), null, BindingMode.OneWay, null, OnIconPropertyChanged);
    static void OnIconPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        // A null value is ignored, so clearing Icon leaves the previous text in lIcon.
        if (newvalue != null && bindable is FilterElement FilterElement)
        {
            FilterElement.lIcon.Text = newvalue.ToString();
        }
    }
    public string? Icon
    {
        get { return (string)GetValue(IconProperty); }
        set { SetValue(IconProperty, value); }
    }

    public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(FilterElement), null, BindingMode.OneWay, null, OnTextPropertyChanged);
    static void OnTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (newvalue != null && bindable is FilterElement FilterElement)
        {
            FilterElement.lText.Text = newvalue.ToString();
        }
    }
    public string? Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected", typeof(bool), typeof(FilterElement), false, BindingMode.OneWay, null, OnIsSelectedPropertyChanged);
    /// <summary>
    /// The callback is async void because property-changed callbacks return void, so the flip
    /// animation runs without holding up the setter.
    /// </summary>
    static async void OnIsSelectedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (newvalue != null && bindable is FilterElement FilterElement)
        {
            await FilterElement.ToggleSelection();
        }
    }

    /// <summary>
    /// IsSelected already holds the new value here. False gives a White fill, shows lIcon and hides
    /// lSelect; true fills with BackColor, hides lIcon and shows lSelect. The visuals change before
    /// the 250 flip starts.
    /// </summary>
    async Task ToggleSelection()
    {
        if (!IsSelected)
        {
            elips.Fill = Services.Resources.Get<Color>("White");
            lIcon.IsVisible = true;
            lSelect.IsVisible = false;
        }
        else
        {
            elips.Fill = BackColor;
            lIcon.IsVisible = false;
            lSelect.IsVisible = true;
        }

        await Services.Animations.Flip(gIcon, FlipDirection.Right, "250");
    }
    public bool IsSelected
    {
        get { return (bool)GetValue(IsSelectedProperty); }
        set { SetValue(IsSelectedProperty, value); }
    }

    public static readonly BindableProperty ActionProperty = BindableProperty.Create("Action", typeof(ICommand), typeof(FilterElement), null, BindingMode.OneWay, null);
    public ICommand? Action
    {
        get { return (ICommand)GetValue(ActionProperty); }
        set { SetValue(ActionProperty, value); }
    }

    /// <summary>
    /// The default colour is looked up once, when this static field is initialised, so later
    /// changes to the Primary resource do not alter the default.
    /// </summary>
    public static readonly BindableProperty BackColorProperty = BindableProperty.Create("BackColor", typeof(Color), typeof(FilterElement), Services.Resources.Get<Color>("Primary"), BindingMode.OneWay, null, OnBackColorPropertyChanged);
    static void OnBackColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (newvalue != null && bindable is FilterElement FilterElement)
        {
            // Stroke and icon colour always follow the new colour; the fill changes only while
            // selected, so an unselected element keeps its current fill.
            if (FilterElement.IsSelected)
            {
                FilterElement.elips.Stroke = (Color)newvalue;
                FilterElement.elips.Fill = (Color)newvalue;
            }
            else
            {
                FilterElement.elips.Stroke = (Color)newvalue;
            }

            FilterElement.lIcon.TextColor = (Color)newvalue;
        }
    }
    public Color BackColor
    {
        get { return (Color)GetValue(BackColorProperty); }
        set { SetValue(BackColorProperty, value); }
    }

    /// <summary>
    /// With no Action bound, a tap does nothing; BindingContext is passed to both CanExecute and
    /// Execute.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        if (Action is not null)
        {
            if (Action.CanExecute(BindingContext))
                Action.Execute(BindingContext);
        }
    }
}
