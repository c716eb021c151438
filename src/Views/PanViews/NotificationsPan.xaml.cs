/*
 * Binds the injected view model, zeroes the shared notifications count when the page unloads, and
 * moves gHeader back to zero offset shortly after appearing.
 */
using ElroTor.Services;
using ElroTor.ViewModels;

namespace ElroTor.Views.PanViews;

public partial class NotificationsPan : ContentPage
{
    public NotificationsPan(NotificationsPanModel vm)
	{
		InitializeComponent();

		BindingContext = vm;
	}

	private void ContentPage_Unloaded(object sender, EventArgs e)
	{
		// The count is cleared on unload, not on appearing.
		Statics.NotificationsCount = 0;
	}

	private async void ContentPage_Appearing(object sender, EventArgs e)
    {
		await Task.Delay(250);
		await gHeader.TranslateTo(0, 0, false, 250);
	}
}
