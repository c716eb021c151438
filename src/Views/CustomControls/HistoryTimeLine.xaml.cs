/*
 * Exposes a visit-product list, a refreshing flag and a refresh command as bindable properties, so
 * a page can bind them to this view. Each property's changed callback copies the new value onto a
 * member of cv or rv, and those children follow the bindings only through these callbacks.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ElroTor.Models;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.CustomControls;

public partial class HistoryTimeLine : ContentView
{
	/// <summary>
	/// The null default leaves cv's ItemsSource as set in markup until a non-null collection
	/// arrives.
	/// </summary>
	public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<VisitProductsModel>), typeof(HistoryTimeLine), null, propertyChanged: OnItemSourcePropertyChanged);
    /// <summary>
    /// With a false default, rv's IsRefreshing is first written when this becomes true, since MAUI
    /// raises propertyChanged only on an actual change.
    /// </summary>
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(HistoryTimeLine), false, propertyChanged: OnIsRefreshingPropertyChanged);
    public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(HistoryTimeLine), null, propertyChanged: OnRefreshCommandPropertyChanged);

    private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var timeLine = (HistoryTimeLine)bindable;
        // A null new value is skipped, so clearing ItemSource keeps the previous collection in cv.
        if (newvalue != null && timeLine != null)
        {
			timeLine.cv.ItemsSource = (ObservableCollection<VisitProductsModel>)newvalue;
        }
    }

    public ObservableCollection<VisitProductsModel> ItemSource
    {
        get => (ObservableCollection<VisitProductsModel>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    private static void OnIsRefreshingPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var timeLine = (HistoryTimeLine)bindable;
        if (newvalue != null && timeLine != null)
        {
			timeLine.rv.IsRefreshing = (bool)newvalue;
        }
    }

    public bool IsRefreshing
    {
        get => (bool)GetValue(IsRefreshingProperty);
        set => SetValue(IsRefreshingProperty, value);
    }

    private static void OnRefreshCommandPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var timeLine = (HistoryTimeLine)bindable;
        // As with ItemSource, setting null leaves the earlier command on rv.
        if (newvalue != null && timeLine != null)
        {
            timeLine.rv.Command = (ICommand)newvalue;
        }
    }

    public ICommand RefreshCommand
    {
        get => (ICommand)GetValue(RefreshCommandProperty);
        set => SetValue(RefreshCommandProperty, value);
    }

    public HistoryTimeLine()
	{
		// Loads the XAML that sets cv and rv, which the property callbacks dereference.
		InitializeComponent();
	}
}
