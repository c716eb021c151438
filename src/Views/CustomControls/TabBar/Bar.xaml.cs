using CommunityToolkit.Mvvm.Input;
using ElroTor.Services;
using ElroTor.Services.ImageRendering;
using ElroTor.Views.PanViews;
using System.Collections.Generic;

namespace ElroTor.Views.CustomControls.TabBar;

/// <summary>
/// Represents a custom tab bar control with navigation items.
/// </summary>
public partial class Bar : Grid
{
    /// <summary>
    /// A list of bar items to consider as vars
    /// </summary>
    private List<BarItem> _items;

    /// <summary>
    /// Property for the number of the selected item, triggers OnSelectedIndexPropertyChanged
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Bar), 0, BindingMode.TwoWay, null, OnSelectedIndexPropertyChanged);
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    /// <summary>
    /// Handles changes in the selected index property of the tab bar.
    /// </summary>
    /// <param name="bindable">The bindable object.</param>
    /// <param name="oldvalue">The old value of the selected index.</param>
    /// <param name="newvalue">The new value of the selected index.</param>
    private static void OnSelectedIndexPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {

        Bar bar = (Bar)bindable;
        if (newvalue != null && bar != null)
        {

            // Every item is cleared first, so only one item is ever marked, whichever branch runs
            // next.
            bar._items.ForEach(x => x.IsSelcted = false);

            // The avatar is reset to white at full opacity before the index is checked, so leaving
            // the avatar state always restores its look.
            bar.avatar.BackgroundColor = Services.Resources.Get<Color>("White");
            bar.avatar.Opacity = 1;

            var index = (int)newvalue;
            // Tabs send page numbers 0, 1, 3 and 4, while the avatar sends 2. The value 99 is the
            // one that highlights the avatar, so any other index must be a valid position in
            // _items (0 to 3), or the indexer throws.
            if (index == 99)
            {
                bar.avatar.BackgroundColor = Services.Resources.Get<Color>("Primary");
                bar.avatar.Opacity = 0.2;

                bar.MoveToAvatar();
            }
            else
            {
                // The indexer is a position in _items, not the GoToPage value. Index 3 selects
                // history, not reservation, whose GoToPage is 3.
                bar._items[index].IsSelcted = true;
                bar.MoveSelector();
            }
        }

    }

    /// <summary>
    /// Constructor for the Bar class.
    /// </summary>
    public Bar()
	{
		InitializeComponent();
        SetGridBehivior();

        // The bar is cut into five equal slots: four tabs and the avatar. On a 1080 px display at
        // density 3, that gives 360 / 5 - 10 = 62.
        bSelect.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 5 - 10;

        _items = new();
        // tab1 items are added before tab2 items, so positions 0 to 3 run left to right across the
        // bar.
        _items.AddRange(tab1.Children.OfType<BarItem>());
        _items.AddRange(tab2.Children.OfType<BarItem>());
        // The first tab is marked directly because the property's default of 0 never triggers the
        // change handler.
        _items[0].IsSelcted = true;
        Update();

        // Shadow images are picked once, from the theme active at construction.
        if (App.Current.UserAppTheme == AppTheme.Light)
        {
            shodow.Source = ImageSource.FromFile("shodow.png");
            circle_shodow.Source = ImageSource.FromFile("shadow_circle.png");
        }
        else
        {
            shodow.Source = ImageSource.FromFile("shadow_dark.png");
            circle_shodow.Source = ImageSource.FromFile("shodow_circle_dark.png");
        }
    }

    /// <summary>
    /// Long-pressing the avatar opens the personal member code (UserCodePan)
    /// </summary>
    private void SetGridBehivior()
    {

        CommunityToolkit.Maui.Behaviors.TouchBehavior behavior = gridAvatar.Behaviors[0] as CommunityToolkit.Maui.Behaviors.TouchBehavior;
        if (behavior != null)
        {
            behavior.LongPressCommand = new AsyncRelayCommand(OpenUserQr);
        }

    }

    /// <summary>
    /// Handles the tap gesture recognized event for the avatar.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">The event arguments.</param>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        Statics.GoToHomePage(2);
    }

    /// <summary>
    /// Update the bar
    /// </summary>
    public void Update()
    {

        if (Statics.UserInfo.PictureLink != null)
        {
            // Only links that contain "https" are loaded as a picture; any other value falls back
            // to initials.
            if (!string.IsNullOrEmpty(Statics.UserInfo.PictureLink) && Statics.UserInfo.PictureLink.Contains("https"))
            {
                avatarImage.Source = ImageSource.FromUri(new Uri(Statics.UserInfo.PictureLink));
            } else
            {
                CreateImage();
            }
        } else
        {
            CreateImage();
        }
        UpdateBan();
    }

    /// <summary>
    /// Update the B&B logic and visibility in the tab bar
    /// </summary>
    public void UpdateBan()
    {
        bBan.IsVisible = Statics.UserInfo.BanBooking;
    }

    /// <summary>
    /// Generates a user avatar image from the user's initials.
    /// </summary>
    public void CreateImage()
    {
        Services.ImageRendering.TextToImagePage page = new();

        string initials = "";
        if (!string.IsNullOrEmpty(Statics.UserInfo.FirstName))
            initials += Statics.UserInfo.FirstName.Substring(0, 1);
        if (!string.IsNullOrEmpty(Statics.UserInfo.LastName))
            initials += Statics.UserInfo.LastName.Substring(0, 1);
        // When there is no first or last name, "- -" is drawn instead of an empty image.
        if (string.IsNullOrEmpty(initials))
            initials += "- -";

        avatarImage.Source = page.GetImage(initials);
    }

    /// <summary>
    /// Hide the tab with translate animation
    /// </summary>
    /// <returns></returns>
    public async Task Hide()
    {
        // This slides the bar 300 down, out of view.
        await Animations.TranslateTo(this, 0, 300, false, 250);
    }
    /// <summary>
    /// Show the tab with translate animation
    /// </summary>
    /// <returns></returns>
    public async Task Show()
    {
        await Animations.TranslateTo(this, 0, 0, false, 250);
    }

    /// <summary>
    /// Handles the tap gesture recognized event for navigation bar item.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">The event arguments.</param>
    private void TapGestureRecognizer_Tapped_1(object sender, TappedEventArgs e)
    {
        Statics.GoToHomePage(((BarItem)sender).GoToPage);
    }

    /// <summary>
    /// Move the selector under the selected item
    /// </summary>
    private async void MoveSelector()
    {
        int position = SelectedIndex;
        // The avatar occupies the middle fifth of the bar, so indices 2 and 3 skip that slot.
        // Index 2 becomes slot 3, giving an x of (Width + 10) * 3.
        if (position > 1)
            position++;

        // Each slot is the selector width plus its 10 side margin, which undoes the "- 10" applied
        // in the constructor.
        double x = (bSelect.Width + 10) * position;
        // The selector has a scale below 1 only after MoveToAvatar shrank it, so it grows back
        // while it slides.
        if (bSelect.Scale < 1)
        {
            await Animations.RunTogether(new Task[] { Animations.TranslateTo(bSelect, x, 0, false, 250), Animations.ScaleTo(bSelect, 1, 250) });
        }
        else
        {
            await Animations.TranslateTo(bSelect, x, 0, false, 250);
        }
    }

    /// <summary>
    /// Move the selector to the avatar and shrink it away
    /// </summary>
    private async void MoveToAvatar()
    {
        // The avatar is slot 2, so the selector slides there while shrinking to nothing.
        double x = (bSelect.Width + 10) * 2;
        await Animations.RunTogether(new Task[] { Animations.TranslateTo(bSelect, x, 0, false, 250), Animations.ScaleTo(bSelect, 0, 250) });
    }

    /// <summary>
    /// Open user QR panel
    /// </summary>
    /// <returns></returns>
    private async Task OpenUserQr()
    {
        HapticFeedback.Default.Perform(HapticFeedbackType.Click);
        await Statics.CurrentPage.Navigation.PushModalAsync(new UserCodePan());
    }
}
