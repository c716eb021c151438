/*
 * Builds in code the item template for a list of visits, where each item shows an icon above the
 * visit's date and gym name. Label styles come from the page's resources first and from the
 * application's otherwise.
 */
using ElroTor.Resources.Language;
using ElroTor.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ElroTor.Views.CustomControls;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;
using ElroTor.Models;

namespace ElroTor.Views
{
    public partial class ExplorMembershipView : CustomPage
    {
		private DataTemplate LoadDataTemplate()
		{
			// The factory runs once per item, so each item gets its own labels, bound to TimeEnter
			// and GymName on its binding context.
			return new DataTemplate(() =>
			{
				var icon = new Label()
				{
					Text = "\uf87d",
					HorizontalOptions = LayoutOptions.Center,
					Rotation = 90,
					FontFamily = "Material",
					FontSize = 13
				};
				// A dynamic resource makes the icon colour follow later changes to the "Primary"
				// entry.
				icon.SetDynamicResource(Label.TextColorProperty, "Primary");

				var visitDate = new Label()
				{
					HorizontalOptions = LayoutOptions.Center,
					Style = FindStyle("SecondMessage")
				};
				visitDate.SetBinding(Label.TextProperty, new Binding("TimeEnter", stringFormat: "{0:d}"));

				var gymName = new Label()
				{
					HorizontalOptions = LayoutOptions.Center,
					Style = FindStyle("ListFirst")
				};
				gymName.SetBinding(Label.TextProperty, new Binding("GymName"));

				var details = new VerticalStackLayout()
				{
					Children =
					{
						visitDate,
						gymName,
					}
				};
				// The icon stays in row 0, so the date and name sit beneath it.
				Grid.SetRow(details, 1);

				return new Grid()
				{
					Children =
					{
						new Grid()
						{
							RowDefinitions = new RowDefinitionCollection
						{
							new RowDefinition { Height = GridLength.Auto },
							new RowDefinition { Height = GridLength.Auto }
						},
							Margin = new Thickness(20,0),
							RowSpacing = 10,
							Children =
							{
								icon,
								details,
							},
						},
					},
				};
			});
		}

		private Style FindStyle(string key)
		{
			if (this.Resources.TryGetValue(key, out var value))
				return (Style)value;
			// The cast throws if the value found is not a Style.
			return (Style)Application.Current.Resources[key];
		}
	}
}
