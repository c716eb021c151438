/*
 * Builds the item template for SelectPeriod's month list. Each item is a grid with a vertical
 * margin of 5, styled by a "Selected" style when one exists. The grid wraps a FilterElement bound
 * to the item's Text, Icon and IsSelected, and tapping the element calls SelectMonth.
 */
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
	private DataTemplate CreateMonthTemplate()
	{
		// The factory runs once for each item, so every item gets its own grid, element and tap
		// recognizer.
		return new DataTemplate(() =>
		{
			var grid = new Grid { Margin = new Thickness(0, 5) };
			// Page resources take precedence over app resources; if neither defines "Selected",
			// the grid keeps its default style.
			if (Resources.TryGetValue("Selected", out var selectedStyle)
				|| Application.Current.Resources.TryGetValue("Selected", out selectedStyle))
			{
				grid.Style = (Style)selectedStyle;
			}

			var element = new FilterElement();
			element.SetBinding(FilterElement.TextProperty, "Text");
			element.SetBinding(FilterElement.IconProperty, "Icon");
			element.SetBinding(FilterElement.IsSelectedProperty, "IsSelected");

			var tap = new TapGestureRecognizer();
			tap.Tapped += SelectMonth;
			element.GestureRecognizers.Add(tap);

			grid.Children.Add(element);
			return grid;
		});
	}

}
