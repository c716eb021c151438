/*
 * Sets up the settings page with its view model, and builds in code the card shown for each saved
 * payment method, binding its labels to PaymentMethodModel properties.
 */
using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

public partial class Settings : CustomPage
{
	public Settings(SettingsViewModel vm)
	{
		InitializeComponent();
		// Child elements inherit this binding context, so the XAML bindings on this page resolve
		// against the view model.
		BindingContext = vm;
	}

	private void CustomPage_NavigatedTo(object sender, NavigatedToEventArgs e)
	{
	}

	/// <summary>One saved payment method: its holder, the card's last digits and a mark on the default one.</summary>
	class PaymentItemTemplate
	{
		public Settings root;
		public object LoadDataTemplate()
		{
			var name = new Label { Style = FindStyle("ListFirst"), FontSize = 13, LineBreakMode = LineBreakMode.TailTruncation };
			name.SetBinding(Label.TextProperty, nameof(PaymentMethodModel.Name));
			var number = new Label { Style = FindStyle("ListSeccond") };
			// The stored digits are shown after four asterisks, so a CardNumber of 4242 displays
			// as "**** 4242".
			number.SetBinding(Label.TextProperty, new Binding(nameof(PaymentMethodModel.CardNumber), stringFormat: "**** {0}"));
			var isDefault = new Label { Text = ElroTor.Resources.Language.Language.Default, Style = FindStyle("ListColored"), FontSize = 11 };
			// The Default label shows only while DefaultPaymentMethod is true.
			isDefault.SetBinding(IsVisibleProperty, nameof(PaymentMethodModel.DefaultPaymentMethod));
			// A fixed width of 140 and a right margin of 10 give every card the same size and a
			// gap after it.
			return new Border { Style = FindStyle("Frame"), Padding = new Thickness(10, 5), Margin = new Thickness(0, 0, 10, 0), WidthRequest = 140,
				Content = new VerticalStackLayout { Children = { name, number, isDefault } } };
		}
	}
}
