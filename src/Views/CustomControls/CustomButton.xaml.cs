/*
 * A tappable Border that shows an icon, a text label, an optional arrow and a counter badge, and
 * runs a bound AsyncRelayCommand. A tap and setting Execute to true both end up in Run, which
 * blocks re-entry with _isBusy, shrinks the control, starts the command and polls IsRunning until
 * it ends, then restores the look. When ShowIndicator is on, ToggleIndicator is called once before
 * and once after the command, and its second call undoes the first using _oldPadding, _showArrow
 * and aiLoad.IsRunning as shared state. Text changes go through ChangeText, which slides and fades
 * the label unless IsAnimated is false.
 */
using ElroTor.Services;
using System.Runtime.CompilerServices;

namespace ElroTor.Views.CustomControls;

public partial class CustomButton : Border
{
    public CustomButton()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Icon and Text are set only after InitializeComponent because their change callbacks write to
    /// the named children iIcon and lText. With IsAnimated true by default, setting Text here
    /// already plays the slide-in animation.
    /// </summary>
    public CustomButton(string icon, string text)
    {
        InitializeComponent();
        Icon = icon;
        Text = text;
    }

    #region Runtime properties
    bool _rightIcon;
    /// <summary>
    /// Width recorded by Border_SizeChanged. Collapse animates from it and Expand animates back to
    /// it, so it stays 0 until that handler has finished.
    /// </summary>
    double _oldWithd;
    /// <summary>
    /// Set for the whole of Run, so taps or Execute assignments made during a run are ignored.
    /// </summary>
    bool _isBusy;
    bool _isAnimate = true;
    /// <summary>
    /// Padding saved by the collapsing toggle and put back by the expanding one.
    /// </summary>
    Thickness _oldPadding;
    /// <summary>
    /// Whether the arrow was visible when the run began, read by the second toggle to know whether
    /// to flip it back.
    /// </summary>
    bool _showArrow;
    #endregion

    #region Bindable Properties

    /// <summary>
    /// Action to be executed, usually bound to the view model using AsyncRelayCommand 
    /// </summary>
    public static readonly BindableProperty ActionProperty = BindableProperty.Create(
    nameof(Action),
    typeof(CommunityToolkit.Mvvm.Input.AsyncRelayCommand),
    typeof(CustomButton));
    public CommunityToolkit.Mvvm.Input.AsyncRelayCommand Action
    {
        get => (CommunityToolkit.Mvvm.Input.AsyncRelayCommand)GetValue(ActionProperty);
        set => SetValue(ActionProperty, value);
    }

    /// <summary>
    /// When used with an CommunityToolkit.Mvvm.Input.AsyncRelayCommand, indicates 
    /// if a task indicator should be displayed when the action is running. 
    /// If set to true, the indicator is stopped when the
    /// <see cref="Action"/> is done.
    /// </summary>
    public static readonly BindableProperty ShowIndicatorProperty = BindableProperty.Create(
    nameof(ShowIndicator),
    typeof(bool),
    typeof(CustomButton));
    public bool ShowIndicator
    {
        get => (bool)GetValue(ShowIndicatorProperty);
        set => SetValue(ShowIndicatorProperty, value);
    }

    /// <summary>
    /// Button text, if IsAnimated is true, then the text will animate in its place
    /// with a slide and a fade action
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
    nameof(Text),
    typeof(string),
    typeof(CustomButton),
    propertyChanged: OnTextPropertyChanged);
    /// <summary>
    /// Only a non-null value starts ChangeText, so setting Text to null leaves the label showing
    /// the previous text.
    /// </summary>
    static void OnTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if(newvalue is not null && customButton is not null)
        {
            customButton.ChangeText();
        }
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Indicates the number go item inside a counter that is shown
    /// at the top of the button.
    /// If set to 0, the counter will be hidden
    /// </summary>
    public static readonly BindableProperty CounterProperty = BindableProperty.Create(
    nameof(Counter),
    typeof(int),
    typeof(CustomButton),
    propertyChanged: OnCounterPropertyChanged);
    /// <summary>
    /// A positive count writes the number into the badge and shows it, while 0 or a negative count
    /// hides the badge and leaves its old number in lCounter.
    /// </summary>
    static void OnCounterPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if (newvalue is not null && customButton is not null)
        {
            int counter = (int)newvalue;
            if(counter > 0)
            {
                customButton.lCounter.Text = counter.ToString();
                customButton.bCounter.IsVisible = true;
            }
            else
            {
                customButton.bCounter.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// Sets the color for the loading indicator
    /// </summary>
    public Color IndicatorColr
    {
        // Not bindable: it writes straight to aiLoad. IconColor's callback also sets aiLoad.Color,
        // so whichever of the two is set last decides the spinner color.
        get { return aiLoad.Color; }
        set { aiLoad.Color = value; }
    }

    public int Counter
    {
        get => (int)GetValue(CounterProperty);
        set => SetValue(CounterProperty, value);
    }

    /// <summary>
    /// T Execute an action from the button, when set to true, the button
    /// will start running
    /// </summary>
    public static readonly BindableProperty ExecuteProperty = BindableProperty.Create(
    nameof(Execute),
    typeof(bool),
    typeof(CustomButton),
    propertyChanged: OnExecutePropertyChanged);
    /// <summary>
    /// Run first sets Execute back to false, which fires this callback again with false. The
    /// (bool)newvalue check ignores that call, and the reset lets a later true fire the callback
    /// once more.
    /// </summary>
    static async void OnExecutePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if (newvalue is not null && customButton is not null && (bool)newvalue)
        {
            await customButton.Run();
        }
    }

    public bool Execute
    {
        get => (bool)GetValue(ExecuteProperty);
        set => SetValue(ExecuteProperty, value);
    }

    /// <summary>
    /// The default is read from the app resources once, when the static field is initialised, and
    /// not again for each button.
    /// </summary>
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
    nameof(TextColor),
    typeof(Color),
    typeof(CustomButton),
    propertyChanged: OnTextColorChanged,
    defaultValue: ElroTor.Services.Resources.Get<Color>("Gray600"));

    static void OnTextColorChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if (newvalue is not null && customButton is not null)
        {
            customButton.lText.TextColor = (Color)newvalue;
        }
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public static readonly BindableProperty IconColorProperty = BindableProperty.Create(
    nameof(IconColor),
    typeof(Color),
    typeof(CustomButton),
    propertyChanged: OnIconColorPropertyChanged,
    defaultValue: ElroTor.Services.Resources.Get<Color>("Primary"));

    static void OnIconColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if (newvalue is not null && customButton is not null)
        {
            customButton.iIcon.TextColor = (Color)newvalue;
            customButton.aiLoad.Color = (Color)newvalue;
        }
    }
    public Color IconColor
    {
        get => (Color)GetValue(IconColorProperty);
        set => SetValue(IconColorProperty, value);
    }

    public static readonly BindableProperty ArrowColorProperty = BindableProperty.Create(
    nameof(ArrowColor),
    typeof(Color),
    typeof(CustomButton),
    propertyChanged: OnArrowColorPropertyChanged,
    defaultValue: ElroTor.Services.Resources.Get<Color>("Black"));
    static void OnArrowColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if (newvalue is not null && customButton is not null)
        {
            customButton.iArrow.TextColor = (Color)newvalue;
        }
    }
    public Color ArrowColor
    {
        get => (Color)GetValue(ArrowColorProperty);
        set => SetValue(ArrowColorProperty, value);
    }

    public static readonly BindableProperty IconProperty = BindableProperty.Create(
    nameof(Icon),
    typeof(string),
    typeof(CustomButton),
    defaultValue: "",
    propertyChanged: OnIconChanged);
    /// <summary>
    /// A null icon hides the icon label, and any non-null string shows it.
    /// </summary>
    static void OnIconChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        CustomButton customButton = bindable as CustomButton;
        if (customButton is not null)
        {
            if (newvalue is not null)
            {
                customButton.iIcon.Text = (string)newvalue;
                customButton.iIcon.IsVisible = true;
            }
            else
            {
                customButton.iIcon.Text = null;
                customButton.iIcon.IsVisible = false;
            }
        }
    }

    public string Icon
    {
        get => (string)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    #endregion

    public StackOrientation Orientation
    {
        get => stMain.Orientation;
        set
        {
            stMain.Orientation = value;
            // A vertical layout with no spacing gets -5 to pull the icon and text together. A
            // nonzero Spacing set earlier is kept, and a Spacing set afterwards overrides the -5.
            if (value == StackOrientation.Vertical && Spacing == 0)
            {
                stMain.Spacing = -5;
            }
        }
    }

    public Thickness ButtonPading
    {
        get => stMain.Padding;
        set => stMain.Padding = value;
    }

    public double Spacing
    {
        get => stMain.Spacing;
        set => stMain.Spacing = value;
    }

    public bool IsAnimated
    {
        get => _isAnimate;
        set => _isAnimate = value;
    }

    public double IconSize
    {
        get => iIcon.FontSize;
        set => iIcon.FontSize = value;
    }

    public double FontSize
    {
        get => lText.FontSize;
        set => lText.FontSize = value;
    }

    public bool RightIcon
    {
        get => _rightIcon;
        set
        {
            _rightIcon = value;
            // The icon grid is taken out and put back either first or at index 2. Insert(2) needs
            // at least two other children in stMain, or it throws.
            stMain.Children.Remove(gridIcon);
            if (value)
            {
                stMain.Children.Insert(2, gridIcon);
            }
            else
            {
                stMain.Children.Insert(0, gridIcon);
            }
        }
    }

    public TextTransform TextTransform
    {
        get => lText.TextTransform;
        set => lText.TextTransform = value;
    }

    public string Font
    {
        get => lText.FontFamily;
        set => lText.FontFamily = value;
    }

    public string IconType
    {
        get => iIcon.FontFamily;
        set => iIcon.FontFamily = value;
    }

    public bool ShowArrow
    {
        get => iArrow.IsVisible;
        set => iArrow.IsVisible = value;
    }

    public bool ShowText
    {
        get => lText.IsVisible;
        set => lText.IsVisible = value;
    }

    async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        await Run();
    }

    private async Task Run()
    {
        // Reset before the busy check, so Execute also goes back to false when the call is
        // dropped.
        Execute = false;
        if (_isBusy)
        { return; }
        _isBusy = true;
        // The scale-down is awaited before the command starts, so every run has at least this 250
        // ms delay.
        await Animations.ScaleTo(this, .9, 250);
        if (ShowIndicator)
        {
            ToggleIndicator();
        }
        // When Action is null or CanExecute is false, nothing runs, and the polling below ends at
        // once before the look is restored.
        if(Action is not null && Action.CanExecute(null))
            Action.Execute(null);
        try
        {
            // Checks every 50 ms until the command's task finishes. The button stays busy and
            // shrunk for that whole time.
            if(Action is not null)
                while (Action.IsRunning) { await Task.Delay(50); }
        }
        finally
        {
            // Placed in finally so the busy flag, indicator and scale are restored even if the
            // polling throws.
            _isBusy = false;
            if (ShowIndicator)
                await MainThread.InvokeOnMainThreadAsync(() => ToggleIndicator());
            await Animations.ScaleTo(this, 1, 250);
        }
    }

    private void ToggleIndicator()
    {
        // Horizontal buttons shrink to a near-square around the spinner. Vertical buttons keep
        // their size and only give the spinner a margin.
        if(Orientation == StackOrientation.Horizontal)
        {
            // The spinner not running marks "not collapsed". The padding in use, the XAML default
            // of 15,5 or a custom ButtonPading, is kept while collapsed and given back on expand.
            if(!aiLoad.IsRunning)
            {
                _oldPadding = stMain.Padding;
                // Example: a button 40 high and 200 wide gets padding 5 and its width animates
                // from 200 to 30.
                stMain.Padding = new Thickness(5);
                Collapse();
            }
            else
            {
                stMain.Padding = _oldPadding;
                Expand();
            }
            // Flipped, not set, so this relies on calls coming in collapse/expand pairs. Two
            // collapsing calls in a row would hide text that is still meant to show.
            lText.IsVisible = !lText.IsVisible;
        }
        else
        {
            aiLoad.Margin = new Thickness(2, 5);
        }
        gridIcon.IsVisible = !gridIcon.IsVisible;
        // The arrow is flipped only when it was shown as the run started, so an arrow hidden by
        // the first toggle is shown again by the second.
        if(!aiLoad.IsRunning)
            _showArrow = ShowArrow;
        if(_showArrow)
            iArrow.IsVisible = !iArrow.IsVisible;
        // The spinner flags are flipped last, because the checks above must read the state from
        // before this toggle.
        aiLoad.IsVisible = !aiLoad.IsVisible;
        aiLoad.IsRunning = !aiLoad.IsRunning;
    }

    private void Collapse()
    {
        // Uses Height at call time. Expand animates back from the same Height-10, so the two match
        // only if the height has not changed in between.
        Animations.CustomAnimation(this, "Collapse", x => WidthRequest = x, _oldWithd, Height - 10);
    }
    private void Expand()
    {
        // WidthRequest is left at _oldWithd afterwards, so the button keeps that fixed width even
        // if its text later changes.
        Animations.CustomAnimation(this, "Expand", x => WidthRequest = x, Height - 10, _oldWithd);
    }

    /// <summary>
    /// Unsubscribes itself, so it records a width only once. The 500 ms wait lets layout settle
    /// before Width is read.
    /// </summary>
    private async void Border_SizeChanged(object sender, EventArgs e)
    {
        SizeChanged -= Border_SizeChanged;
        await Task.Delay(500);
        _oldWithd = this.Width;
    }

    /// <summary>
    /// Nothing cancels an earlier call, so quick successive Text changes can overlap and run their
    /// animations interleaved.
    /// </summary>
    private async void ChangeText()
    {
        if (!IsAnimated)
        {
            lText.Text = Text;
            return;
        }
        // The label moves 20 units away while fading out, with RightIcon passed to TranslateTo to
        // set the direction.
        await Animations.RunTogether(
            Animations.TranslateTo(lText, 20, 0, RightIcon),
            Animations.FadeTo(lText, 0));
        lText.Text = Text;
        // The new text starts on the other side, at -20 with RightIcon or 20 without, then slides
        // back to 0 as it fades in.
        lText.TranslationX = (RightIcon)?-20:20;
        await Animations.RunTogether(
            Animations.TranslateTo(lText, 0, 0, RightIcon),
            Animations.FadeTo(lText, 1));
    }
}
