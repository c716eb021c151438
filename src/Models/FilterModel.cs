/*
 * Holds one filter entry as observable state. The toolkit's source generator turns each marked
 * field into a public property that raises change notifications, which is why the class must stay
 * partial. Each of the three constructors fills a different subset of properties and leaves the
 * rest at default values.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models;

public partial class FilterModel : ObservableObject
{
    [ObservableProperty]
    private string id;

    [ObservableProperty]
    private Type type;

    [ObservableProperty]
    private string name;

    [ObservableProperty]
    private string icon;

    [ObservableProperty]
    private double quantity;

    [ObservableProperty]
    private double price;

    [ObservableProperty]
    private int index;

    [ObservableProperty]
    private bool isSelected;

    [ObservableProperty]
    private string displayName;

    public FilterModel(string id, Type type)
    {
        Id = id;
        Type = type;
    }

    public FilterModel(string id, Type type, string name, string icon)
    {
        Id = id;
        Type = type;
        Name = name;
        Icon = icon;
    }

    /// <summary>
    /// Leaves Id, Type and Icon null. The assignments go through the generated properties rather
    /// than the fields, so listeners see the change events.
    /// </summary>
    public FilterModel(int index, string name, double quantity, double price, string displayName, bool isSelected = false)
    {
        Index = index;
        Quantity = quantity;
        DisplayName = displayName;
        Name = name;
        Price = price;
        IsSelected = isSelected;
    }
}
