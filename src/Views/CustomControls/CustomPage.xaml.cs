/*
 * A page shell that puts a header control and a swappable content view in one grid, forwarding
 * title, back-button and back-action settings to the header through bindable-property callbacks.
 * Content assigned through PageContent goes into grid row 1. When AnimatedNavigation is on, that
 * content and the header title start offset. OnNavigatedTo animates them into place, and
 * NavigateFrom animates them back out. Navigation also records the current and previous page in
 * Statics and applies the status bar colour.
 */
using CommunityToolkit.Maui.Core;
using ElroTor.Services;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace ElroTor.Views.CustomControls;

public partial class CustomPage
{
    public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(CustomPage), null, BindingMode.OneWay, null, OnPageTitlePropertyChanged);
    /// <summary>
    /// Null values are skipped, so clearing PageTitle leaves the header showing its last title.
    /// </summary>
    private static void OnPageTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var Data = (CustomPage)bindable;
        if (newvalue != null && Data != null)
        {
            Data.hHeader.Title = (string)newvalue;
        }
    }
    public string PageTitle
    {
        get { return (string)GetValue(PageTitleProperty); }
        set { SetValue(PageTitleProperty, value); }
    }

    /// <summary>
    /// MAUI calls the change callback only when the value changes, so the header keeps its own
    /// initial state until this is set.
    /// </summary>
    public static readonly BindableProperty ShowBackButtonProperty = BindableProperty.Create(nameof(ShowBackButton), typeof(bool), typeof(CustomPage), false, BindingMode.OneWay, null, OnShowBackButtonPropertyChanged);
    private static void OnShowBackButtonPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var Data = (CustomPage)bindable;
        if (newvalue != null && Data != null)
        {
            Data.hHeader.ShowBackButton = (bool)newvalue;
        }
    }
    public bool ShowBackButton
    {
        get { return (bool)GetValue(ShowBackButtonProperty); }
        set { SetValue(ShowBackButtonProperty, value); }
    }

    /// <summary>
    /// As with the title, a null command is not passed on, so the header keeps any earlier command.
    /// </summary>
    public static readonly BindableProperty BackActionProperty = BindableProperty.Create(nameof(BackAction), typeof(ICommand), typeof(CustomPage), null, BindingMode.OneWay, null, OnBackActionPropertyyChanged);
    private static void OnBackActionPropertyyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var Data = (CustomPage)bindable;
        if (newvalue != null && Data != null)
        {
            Data.hHeader.BackAction = (ICommand)newvalue;
        }
    }
    public ICommand BackAction
    {
        get { return (ICommand)GetValue(BackActionProperty); }
        set { SetValue(BackActionProperty, value); }
    }

    /// <summary>
    /// Not bindable: it reads and writes the header's visibility directly.
    /// </summary>
    public bool ShowHeader
    {
        get { return hHeader.IsVisible; }
        set { hHeader.IsVisible = value; }
    }

    /// <summary>
    /// The default colour is looked up from the "White" resource when the class is first
    /// initialised.
    /// </summary>
    public static readonly BindableProperty StatusBarColorProperty = BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(CustomPage), ElroTor.Services.Resources.Get<Color>("White"));
    public Color StatusBarColor
    {
        get { return (Color)GetValue(StatusBarColorProperty); }
        set { SetValue(StatusBarColorProperty, value); }
    }

    public static readonly BindableProperty StatusBarStyleProperty = BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(CustomPage), StatusBarStyle.DarkContent);
    public StatusBarStyle StatusBarStyle
    {
        get { return (StatusBarStyle)GetValue(StatusBarStyleProperty); }
        set { SetValue(StatusBarStyleProperty, value); }
    }

    /// <summary>
    /// Must be true before PageContent is assigned, because the starting offsets are applied only
    /// inside that setter.
    /// </summary>
    public bool AnimatedNavigation { get; set; }
    public bool NotSetStatusBar { get; set; }

    private View _content;
    public View PageContent
    {
        get {  return _content; }
        set
        {
            // Each assignment takes the previous content out of row 1 before adding the new one.
            mainGrid.Children.Remove(_content);
            _content = value;
            Grid.SetRow(_content, 1);
            // These values are the start of the entrance animation: 1000 units down, zero scale,
            // and the title 20 units right and invisible.
            if (AnimatedNavigation)
            {
                _content.TranslationY = 1000;
                _content.Scale = 0;
                hHeader.lTitle.TranslationX = 20;
                hHeader.lTitle.Opacity = 0;
            }
            mainGrid.Children.Add(_content);
        }
    }

    public CustomPage()
    {
        InitializeComponent();
        // Runs while AnimatedNavigation is still false, so this placeholder Grid is never offset.
        PageContent = new Grid();
    }

    /// <summary>
    /// The entrance animation is awaited before base.OnNavigatedTo, so the base call happens only
    /// after the animation finishes.
    /// </summary>
    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        Statics.CurrentPage = this;

        if (!NotSetStatusBar)
            SetStatusBarStyle.Set(StatusBarColor, Statics.StatusStyle);

        hHeader.SetNoty();

        if (AnimatedNavigation && PageContent != null)
        {
            await Animations.RunTogether(
                Animations.TranslateTo(PageContent, 0, 0),
                Animations.ScaleTo(PageContent, 1),
                Animations.TranslateTo(hHeader.lTitle, 0, 0),
                Animations.FadeTo(hHeader.lTitle, 1));
        }

        base.OnNavigatedTo(args);
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        // Paired with CurrentPage in OnNavigatedTo, so Statics tracks the page being left.
        Statics.PreviousPage = this;

        base.OnNavigatedFrom(args);
    }

    /// <summary>
    /// Reverses the setter's entrance values. It is not called from OnNavigatedFrom. Because it is
    /// async void, callers cannot await the exit animation.
    /// </summary>
    public async void NavigateFrom()
    {
        if (AnimatedNavigation && PageContent != null)
        {
            await Animations.RunTogether(
                Animations.TranslateTo(PageContent, 0, 1000),
                Animations.ScaleTo(PageContent, 0),
                Animations.TranslateTo(hHeader.lTitle, 20, 0),
                Animations.FadeTo(hHeader.lTitle, 0));
        }
    }
}
