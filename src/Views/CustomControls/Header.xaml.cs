/*
 * Builds a reusable page header on a Border, with a logo, a title, a back button, an optional row
 * of caller-supplied action views and a notification bell with a counter badge. Pages set it up
 * through bindable properties. Their change callbacks rearrange the named XAML elements directly,
 * so the layout follows each value as soon as it is set. The bell reads the shared
 * Statics.NotificationsCount: a push message runs SetNoty and then AnimNoty on the main thread,
 * and tapping the bell resets the count and opens the notifications panel modally. ShowHeader
 * slides the whole header out of view or back in, and TranslationY serves as the record of which
 * state it is in.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Resources.Language;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views.PanViews;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace ElroTor.Views.CustomControls;

public partial class Header : Border
{
    public Header()
    {
        // This must run before the next lines, because iLogo, bBack and the other named elements
        // only exist once the XAML has been loaded.
        InitializeComponent();
        
        iLogo.Source = Statics.Logo;

        // Every Header on a shown page adds its own handler to the shared messaging event, so each
        // live header reacts to the same push; a header whose page is closed removes it again.
        Loaded += (s, e) => CrossFirebaseCloudMessaging.Current.NotificationReceived += Current_NotificationReceived;
        Unloaded += (s, e) => CrossFirebaseCloudMessaging.Current.NotificationReceived -= Current_NotificationReceived;
        
        // The back button takes a command, so bBack_Clicked is wrapped in an AsyncRelayCommand and
        // its awaited navigation runs as that command.
        bBack.Action = new AsyncRelayCommand(bBack_Clicked);
    }
    
    private async void Current_NotificationReceived(object sender, FCMNotificationReceivedEventArgs e)
    {
        // The count is read only after this one-second wait, so the badge shows whatever
        // Statics.NotificationsCount holds at that moment. This class never raises the count; it
        // only reads it or resets it to zero.
        await Task.Delay(1000);
        
        // Both steps touch UI elements, so they are marshalled to the main thread. The badge is
        // updated before the shake starts, so the new number is visible while the bell moves.
        await MainThread.InvokeOnMainThreadAsync(SetNoty);
        
        await MainThread.InvokeOnMainThreadAsync(AnimNoty);    
    }
    
    /// <summary>
    /// Picks the bell's look from the shared count. Any positive value switches to the filled icon
    /// font and shows the badge with the number, so a count of 3 shows "3". Zero or a negative
    /// count uses the outline font and hides the badge, leaving the old label text behind it.
    /// </summary>
    public void SetNoty()
    {
        var iconType = "";
        
        if (Statics.NotificationsCount > 0)
        {
            iconType = "MaterialFill";
        
            lCounter.Text = $"{Statics.NotificationsCount}";
            bCounter.IsVisible = true;
        }
        else
        {
            iconType = "Material";
        
            bCounter.IsVisible = false;
        }

        iNoty.FontFamily = iconType;
    }

    /// <summary>
    /// ButtonText and ButtonIcon are plain pass-throughs to the back button rather than bindable
    /// properties, so they can be assigned but not data-bound.
    /// </summary>
    public string ButtonText
    {
        get => bBack.Text;
        set => bBack.Text = value;    
    }
    
    public string ButtonIcon
    {
        get => bBack.Icon;
        set => bBack.Icon = value;    
    }
    
    #region PageTitle

    
    
    public static readonly BindableProperty TitleProperty
        = BindableProperty.Create(nameof(Title), typeof(string), typeof(Header), null,
            BindingMode.OneWay, null, OnPageTitlePropertyChanged);
    /// <summary>
    /// Only non-null titles are copied to the label, so setting Title back to null leaves the
    /// previous text showing.
    /// </summary>
    static void OnPageTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        if (newvalue != null && view != null)
        {
            view.lTitle.Text = (string)newvalue;
        }
    }
    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }
    #endregion
    
    #region BackButton
    public static readonly BindableProperty ShowBackButtonProperty
        = BindableProperty.Create(nameof(ShowBackButton), typeof(bool), typeof(Header), false,
            BindingMode.OneWay, null, OnShowBackButtonPropertyChanged);
    /// <summary>
    /// Besides toggling the button, this re-runs SetTitle, because the title's size, alignment and
    /// column depend on whether the button is present.
    /// </summary>
    static void OnShowBackButtonPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        if (newvalue != null && view != null)
        {
            view.bBack.IsVisible = (bool)newvalue;
            view.SetTitle();
        }
    }
    public bool ShowBackButton
    {
        get { return (bool)GetValue(ShowBackButtonProperty); }
        set { SetValue(ShowBackButtonProperty, value); }
    }
    #endregion
    
    #region BackAction
    /// <summary>
    /// When set, bBack_Clicked executes this command with the header as its parameter instead of
    /// navigating back. There is no change callback; the value is read only at click time.
    /// </summary>
    public static readonly BindableProperty BackActionProperty
        = BindableProperty.Create(nameof(BackAction), typeof(ICommand), typeof(Header), null,
            BindingMode.OneWay);
    
    public ICommand BackAction
    {
        get { return (ICommand)GetValue(BackActionProperty); }
        set { SetValue(BackActionProperty, value); }
    }
    #endregion
    
    #region Logo
    public static readonly BindableProperty ShowLogoProperty
        = BindableProperty.Create(nameof(ShowLogo), typeof(bool), typeof(Header), false,
            BindingMode.OneWay, null, OnShowLogoPropertyChanged);
    /// <summary>
    /// When the logo is shown, secondGrid moves down to row 1 and is pulled up 10 units by a
    /// negative top margin. Hiding the logo returns it to row 0 with no margin.
    /// </summary>
    static void OnShowLogoPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        
        if (newvalue != null && view != null)
        {
            bool xvalue = (bool)newvalue;
            view.iLogo.IsVisible = xvalue;

            if (xvalue)
            {
                view.mainGrid.SetRow(view.secondGrid, 1);
                view.secondGrid.Margin = new Thickness(0, -10, 0, 10);
            }
            else
            {
                view.mainGrid.SetRow(view.secondGrid, 0);
                view.secondGrid.Margin = new Thickness(0);
            }
        }
    }
    public bool ShowLogo
    {
        get { return (bool)GetValue(ShowLogoProperty); }
        set { SetValue(ShowLogoProperty, value); }
    }
    #endregion
    
    #region Title
    public static readonly BindableProperty ShowTitleProperty
        = BindableProperty.Create(nameof(ShowTitle), typeof(bool), typeof(Header), true,
            BindingMode.OneWay, null, OnShowTitleChanged);
    /// <summary>
    /// The default of true raises no change callback, so the title's visibility at start comes from
    /// the XAML until ShowTitle is actually assigned.
    /// </summary>
    static void OnShowTitleChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        
        if (newvalue != null && view != null)
        {
            view.lTitle.IsVisible = (bool)newvalue;
        }
        
    }
    public bool ShowTitle
    {
        get { return (bool)GetValue(ShowTitleProperty); }
        set { SetValue(ShowTitleProperty, value); }
    }
    #endregion
    
    #region Show Header
    public static readonly BindableProperty ShowHeaderProperty
        = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(Header), false,
            BindingMode.OneWay, null, OnShowHeaderChanged);
    /// <summary>
    /// The callback is async void because property callbacks are synchronous, so the slide
    /// animation keeps running after the setter has returned.
    /// </summary>
    static async void OnShowHeaderChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        
        if (newvalue != null && view != null)
        {
            await view.HideShow((bool)newvalue);
        }
        
    }
    public bool ShowHeader
    {
        get { return (bool)GetValue(ShowHeaderProperty); }
        set { SetValue(ShowHeaderProperty, value); }
    }
    #endregion
    
    #region Actions
    /// <summary>
    /// Lets a page hand in its own horizontal stack of views. ReplaceStack swaps the old stack out
    /// of secondGrid and puts the new one in.
    /// </summary>
    public static readonly BindableProperty ActionsProperty = BindableProperty.Create(nameof(Actions), typeof(HorizontalStackLayout), typeof(Header), default(HorizontalStackLayout), propertyChanged: OnActionsChanged);
    static void OnActionsChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        if (view != null)
        {
            view.ReplaceStack(newvalue, oldvalue);
        }
    }
    public HorizontalStackLayout Actions
    {
        get { return (HorizontalStackLayout)GetValue(ActionsProperty); }
        set { SetValue(ActionsProperty, value); }
    }
    #endregion
    
    #region ShowActions
    public static readonly BindableProperty ShowActionsProperty
        = BindableProperty.Create(nameof(ShowActions), typeof(bool), typeof(Header), false,
            BindingMode.OneWay, null, OnShowActionsPropertyChanged);
    /// <summary>
    /// Unless ShowNotification forces the bell on, the bell and the actions stack take turns:
    /// actions on hides the bell, actions off shows it. The null check covers the case where no
    /// Actions have been set yet.
    /// </summary>
    static void OnShowActionsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        
        if (newvalue != null && view != null)
        {
            var val = (bool)newvalue;
            if(view._horizontalStackLayot != null)
                view._horizontalStackLayot.IsVisible = val;
            
            if (!view.ShowNotification)
            {
                view.gNoty.IsVisible = !val;
            }
            
        }
    }
    public bool ShowActions
    {
        get { return (bool)GetValue(ShowActionsProperty); }
        set { SetValue(ShowActionsProperty, value); }
    }
    #endregion

    #region ShowNotification
    public static readonly BindableProperty ShowNotificationProperty
        = BindableProperty.Create(nameof(ShowNotification), typeof(bool), typeof(Header), false,
            BindingMode.OneWay, null, OnShowNotificationChanged);
    /// <summary>
    /// This sets the bell's visibility directly. False hides it even when ShowActions is false,
    /// until ShowActions changes again.
    /// </summary>
    static void OnShowNotificationChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var view = (Header)bindable;
        
        if (newvalue != null && view != null)
        {
            var val = (bool)newvalue;

            view.gNoty.IsVisible = val;
        }
    }
    public bool ShowNotification
    {
        get { return (bool)GetValue(ShowNotificationProperty); }
        set { SetValue(ShowNotificationProperty, value); }
    }
    #endregion

    /// <summary>
    /// Shakes the bell by tilting it to -20, 20 and -20 degrees, then back to 0. The first two
    /// steps use 100 and the last two 250 as the duration argument, and each step is awaited so
    /// they run in sequence.
    /// </summary>
    private async Task AnimNoty()
    {
        await Services.Animations.RotateTo(iNoty, -20, 100);
        await Services.Animations.RotateTo(iNoty, 20, 100);
        await Services.Animations.RotateTo(iNoty, -20, 250);
        await Services.Animations.RotateTo(iNoty, 0, 250);
    }
    
    /// <summary>
    /// Without a BackAction, the header passes the relative route ".." to NavigationService to go
    /// back one level.
    /// </summary>
    private async Task bBack_Clicked()
    {
        if (BackAction != null)
        {
            BackAction.Execute(this);
        }
        else
        {
            await NavigationService.NavigateTo("..");
        }
    }

    /// <summary>
    /// The count is cleared before the panel opens, so the badge is already gone when the user
    /// returns. Each tap pushes a new panel with a new view model onto the main page's modal stack.
    /// </summary>
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        Statics.NotificationsCount = 0;
        SetNoty();
        await Application.Current.MainPage.Navigation.PushModalAsync(new NotificationsPan(new NotificationsPanModel()));
    }

    /// <summary>
    /// With a back button, the title moves to column 1, centred at size 15 with a 10-unit right
    /// margin. Without one, it sits in column 0, left-aligned at size 30 with no margin.
    /// </summary>
    public void SetTitle()
    {
        if (ShowBackButton)
        {
            lTitle.FontSize = 15;
            lTitle.Margin = new Thickness(0, 0, 10, 0);
            lTitle.HorizontalOptions = LayoutOptions.Center;
            Grid.SetColumn(lTitle, 1);
        }
        else
        {
            lTitle.FontSize = 30;
            lTitle.Margin = new Thickness(0);
            lTitle.HorizontalOptions = LayoutOptions.Start;
            Grid.SetColumn(lTitle, 0);
        }
    }
    
    /// <summary>
    /// Holds the actions stack currently placed in secondGrid so that ShowActions can toggle it; it
    /// is null when there is none.
    /// </summary>
    HorizontalStackLayout _horizontalStackLayot;

    /// <summary>
    /// The old stack is removed first, then the new one is added to column 1, aligned end and
    /// centre. The new stack takes its visibility from the current ShowActions, so it starts in the
    /// right state whichever property was set first.
    /// </summary>
    public void ReplaceStack(object newViews, object oldView)
    {
        if (oldView != null)
        {
            secondGrid.Children.Remove((HorizontalStackLayout) oldView);
            _horizontalStackLayot = null;
        }

        if (newViews != null)
        {
            var newValue = (HorizontalStackLayout) newViews;

            newValue.HorizontalOptions = LayoutOptions.End;
            newValue.VerticalOptions = LayoutOptions.Center;

            newValue.IsVisible = ShowActions;

            secondGrid.Children.Add(newValue);
            Grid.SetColumn(newValue, 1);
            _horizontalStackLayot = newValue;
        }
    }
    
    public async Task Hide()
    {
        // Input is turned off before the slide, so taps during and after it fall through to the
        // content underneath.
        InputTransparent = true;
        // Moves the header 300 units up, which leaves TranslationY negative; HideShow later reads
        // that as hidden.
        await Services.Animations.TranslateTo(this, 0, -300);
    }

    public async Task Show()
    {
        // While Statics.IsQr is set, Show does nothing, and the header stays hidden and ignores
        // input.
        if(Statics.IsQr) return;
        
        InputTransparent = false;
        await Services.Animations.TranslateTo(this, 0, 0);
    }

    /// <summary>
    /// Treats TranslationY as the state. It hides only when the header sits exactly at 0 and shows
    /// only when the header is above it, so a repeated value does not restart the animation. For
    /// example, setting ShowHeader to false twice slides to -300 once; the second call sees -300,
    /// not 0, and returns.
    /// </summary>
    async Task HideShow(bool show)
    {
        if (!show)
        {
            if (TranslationY == 0)
            {
                await Hide();
            }
        }
        else
        {
            if (TranslationY < 0)
            {
                await Show();
            }
        }
    }
}
