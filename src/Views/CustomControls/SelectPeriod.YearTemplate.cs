/*
 * Builds the year list's item template: each item is a grid holding a FilterElement bound to a
 * CustumFilterModel's Text, Icon and IsSelected, and a tap on it calls SelectYear.
 */
using ElroTor.Models;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.CustomControls
{
    public partial class SelectPeriod : ContentPage
    {
        private DataTemplate CreateYearItemTemplate()
        {
            // The factory runs for each item created, so each gets its own grid and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(0, 5) };
                // The page's resources are checked before the application's, and a null
                // Application.Current counts as not found, which leaves the default style.
                if (Resources.TryGetValue("Selected", out var selectedStyle)
                    || (Application.Current?.Resources.TryGetValue("Selected", out selectedStyle) ?? false))
                {
                    grid.Style = (Style)selectedStyle;
                }

                var filterElement = new FilterElement();
                filterElement.SetBinding(FilterElement.TextProperty, new Binding(nameof(CustumFilterModel.Text)));
                filterElement.SetBinding(FilterElement.IconProperty, new Binding(nameof(CustumFilterModel.Icon)));
                filterElement.SetBinding(FilterElement.IsSelectedProperty, new Binding(nameof(CustumFilterModel.IsSelected)));

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += SelectYear;
                filterElement.GestureRecognizers.Add(tapGesture);

                grid.Children.Add(filterElement);
                return grid;
            });
        }
    }
}
