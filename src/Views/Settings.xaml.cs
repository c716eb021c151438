using ElroTor.Helpers;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views.CustomControls;

namespace ElroTor.Views;

public partial class Settings : CustomPage
{
	/// <summary>
	/// The view model comes in through the constructor, so it is supplied when the page is created.
	/// </summary>
	public Settings(SettingsViewModel vm)
	{
		InitializeComponent();
		// Set after InitializeComponent so the XAML bindings resolve against this view model.
		BindingContext = vm;
	}

	private void CustomPage_NavigatedTo(object sender, NavigatedToEventArgs e)
	{
	}
}
