/*
 * Avatar control whose bindable properties drive its named child elements. BackColor recolours the
 * ellipse, icon, tick ellipse and avatar background. Each change of IsSelected flips the avatar,
 * then toggles the visibility of the ellipse and icon. A tap can first require an internet check,
 * then runs Action with the BindingContext as its parameter.
 */
using ElroTor.Models;
using ElroTor.Services;
using System.Windows.Input;

namespace ElroTor.Views.CustomControls;

public partial class SelctableUser : ContentView
{
    #region Properties
    public static readonly BindableProperty BackColorProperty =
      BindableProperty.Create(propertyName: "BackColor", returnType: typeof(Microsoft.Maui.Graphics.Color), declaringType: typeof(SelctableUser), defaultValue: Services.Resources.Get<Microsoft.Maui.Graphics.Color>("Primary"), propertyChanged: OnBackColorPropertyChanged);

    public Microsoft.Maui.Graphics.Color BackColor
    {
        get { return (Microsoft.Maui.Graphics.Color)GetValue(BackColorProperty); }
        set { SetValue(BackColorProperty, value); }
    }

    /// <summary>
    /// A null new value leaves the child colours as they were.
    /// </summary>
    static void OnBackColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        SelctableUser view = (SelctableUser)bindable;
        if (newvalue != null && view != null)
        {
            view.elipse.Stroke = (Microsoft.Maui.Graphics.Color)newvalue;
            view.lIcon.TextColor = (Microsoft.Maui.Graphics.Color)newvalue;
            view.ticElpise.Stroke = (Microsoft.Maui.Graphics.Color)newvalue;
            view.bAvatar.Background = (Microsoft.Maui.Graphics.Color)newvalue;
        }
    }

    public static readonly BindableProperty IsSelectedProperty =
       BindableProperty.Create(propertyName: "IsSelected", returnType: typeof(bool), declaringType: typeof(SelctableUser), defaultValue: false, propertyChanged: OnIsSelectedPropertyChanged);

    /// <summary>
    /// Every change toggles rather than sets visibility, so the shown state follows the XAML
    /// starting visibility and how many changes have occurred, not the bool's value itself.
    /// </summary>
    static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        SelctableUser view = (SelctableUser)bindable;

        if (newvalue != null && view != null)
        {
            view.ToggleSelection();
        }
    }

    public bool IsSelected
    {
        get { return (bool)GetValue(IsSelectedProperty); }
        set { SetValue(IsSelectedProperty, value); }
    }

    public static readonly BindableProperty ActionProperty =
  BindableProperty.Create(propertyName: "Action",
      returnType: typeof(ICommand),
      declaringType: typeof(SelctableUser),
      defaultValue: default(ICommand));

    public ICommand Action
    {
        get { return (ICommand)GetValue(ActionProperty); }
        set { SetValue(ActionProperty, value); }
    }

    /// <summary>
    /// This is a plain CLR property, not bindable, so it cannot be set through a binding.
    /// </summary>
    public bool CheckForInternet { get; set; }
    #endregion

    public SelctableUser()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The visibility swap waits for the 250 flip to finish; as async void, callers cannot await
    /// it, and its exceptions are not returned to them.
    /// </summary>
    async void ToggleSelection()
    {
        await Services.Animations.Flip(avatar, AlohaKit.Animations.FlipAnimation.FlipDirection.Right, "250");

        elipse.IsVisible = !elipse.IsVisible;
        lIcon.IsVisible = !lIcon.IsVisible;
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        if (CheckForInternet)
        {
            // When the check reports no connection, the tap does nothing further.
            if (!await App.CheckInternet(true))
                return;
        }

        // The same BindingContext is passed to CanExecute and Execute, so the command decides on
        // the item it will act on.
        if (Action != null && Action.CanExecute(BindingContext))
            Action.Execute(BindingContext);
    }
}
