/*
 * Builds a price row and a join button whose text, colors, visibility and command all come from
 * bindings on the inherited binding context, not from this page.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using ElroTor.ViewModels;

namespace ElroTor.Views.PanViews;

public partial class JoinEventPan : ContentPage
{
	/// <summary>
	/// Static, with no source set on any binding, so every path resolves against whatever binding
	/// context the returned view inherits.
	/// </summary>
	private static View BuildJoinBar()
	{
		var leadingCurrencyLabel = new Label();
		leadingCurrencyLabel.SetBinding(Label.TextProperty, nameof(ExplorEventViewModel.Currency));
		leadingCurrencyLabel.SetBinding(Label.TextColorProperty, "Reservation.BackColor");
		leadingCurrencyLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ExplorEventViewModel.CurrencyLeft));

		var priceLabel = new Label();
		priceLabel.SetBinding(Label.TextProperty, nameof(ExplorEventViewModel.Price));
		priceLabel.SetBinding(Label.TextColorProperty, "Reservation.BackColor");

		var currencyLabel = new Label();
		currencyLabel.SetBinding(Label.TextProperty, nameof(ExplorEventViewModel.Currency));
		currencyLabel.SetBinding(Label.TextColorProperty, "Reservation.BackColor");
		// CurrencyLeft picks one of the two currency labels: true shows the leading one, giving
		// "USD 10"; false shows this one, giving "10 USD".
		currencyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ExplorEventViewModel.CurrencyLeft), converter: new InvertedBoolConverter()));

		var joinButton = new Button();
		joinButton.SetBinding(Button.CommandProperty, nameof(ExplorEventViewModel.JoinCommand));
		// The button background uses the same Reservation.BackColor path as the label text.
		joinButton.SetBinding(VisualElement.BackgroundColorProperty, "Reservation.BackColor");

		return new VerticalStackLayout
		{
			Children =
			{
				new HorizontalStackLayout
				{
					Children = { leadingCurrencyLabel, priceLabel, currencyLabel }
				},
				joinButton
			}
		};
	}
}
