/*
 * Holds the settings of one carousel tab as bindable properties, so XAML can set or bind them,
 * each with its own default: no title, index 0, header and QR hidden, title shown, Showed false.
 * Showed binds two-way by default, so a binding on it also writes changes back to its source. The
 * two command properties only store an ICommand, and nothing here runs them. Header buttons are
 * collected in Actions, which exists from construction, so AddAction works before the page is
 * shown.
 */
using System.Windows.Input;

namespace ElroTor.Views.CustomControls;

/// <summary>
/// A tab of the main carousel. The main page's header reads the page's title, header and QR flags
/// and shows its actions while the page is the selected one.
/// </summary>
public class CaruselPage : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CaruselPage), null);
    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    /// <summary>
    /// Pages that never set PageIndex all keep the default 0, so each page needs its own value to
    /// be told apart by it.
    /// </summary>
    public static readonly BindableProperty PageIndexProperty = BindableProperty.Create(nameof(PageIndex), typeof(int), typeof(CaruselPage), 0);
    public int PageIndex
    {
        get { return (int)GetValue(PageIndexProperty); }
        set { SetValue(PageIndexProperty, value); }
    }

    public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(CaruselPage), false);
    public bool ShowHeader
    {
        get { return (bool)GetValue(ShowHeaderProperty); }
        set { SetValue(ShowHeaderProperty, value); }
    }

    public static readonly BindableProperty ShowQrProperty = BindableProperty.Create(nameof(ShowQr), typeof(bool), typeof(CaruselPage), false);
    public bool ShowQr
    {
        get { return (bool)GetValue(ShowQrProperty); }
        set { SetValue(ShowQrProperty, value); }
    }

    /// <summary>
    /// Unlike the other flags this one defaults to true, so the title shows unless a page turns it
    /// off.
    /// </summary>
    public static readonly BindableProperty ShowTitleProperty = BindableProperty.Create(nameof(ShowTitle), typeof(bool), typeof(CaruselPage), true);
    public bool ShowTitle
    {
        get { return (bool)GetValue(ShowTitleProperty); }
        set { SetValue(ShowTitleProperty, value); }
    }

    public static readonly BindableProperty ShowedProperty = BindableProperty.Create(nameof(Showed), typeof(bool), typeof(CaruselPage), false, BindingMode.TwoWay);
    public bool Showed
    {
        get { return (bool)GetValue(ShowedProperty); }
        set { SetValue(ShowedProperty, value); }
    }

    public static readonly BindableProperty ShowedCommandProperty = BindableProperty.Create(nameof(ShowedCommand), typeof(ICommand), typeof(CaruselPage), null);
    public ICommand ShowedCommand
    {
        get { return (ICommand)GetValue(ShowedCommandProperty); }
        set { SetValue(ShowedCommandProperty, value); }
    }

    public static readonly BindableProperty NavigateToCommandProperty = BindableProperty.Create(nameof(NavigateToCommand), typeof(ICommand), typeof(CaruselPage), null);
    public ICommand NavigateToCommand
    {
        get { return (ICommand)GetValue(NavigateToCommandProperty); }
        set { SetValue(NavigateToCommandProperty, value); }
    }

    /// <summary>
    /// The buttons the page puts into the header; the header shows them while this page is selected.
    /// </summary>
    public HorizontalStackLayout Actions { get; } = new HorizontalStackLayout { Spacing = 10 };

    /// <summary>
    /// Appends to the end of Actions, so buttons appear in the order they were added, with 10 units
    /// of spacing between them.
    /// </summary>
    public void AddAction(View action)
    {
        Actions.Children.Add(action);
    }
}
