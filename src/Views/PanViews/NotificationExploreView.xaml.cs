/*
 * Displays one notification by binding the page to it, and shrinks bUrl as the content scrolls
 * down.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using ElroTor.Services;

namespace ElroTor.Views.PanViews;

public partial class NotificationExploreView : ContentPage
{
	public NotificationExploreView(NotificationModel notificationModel)
	{
		InitializeComponent();
		this.BindingContext = notificationModel;
	}

    private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
    {
        // ScrollY 150 gives a height of 50; at 200 or more, Math.Max keeps it at 0.
        bUrl.HeightRequest = Math.Max(0, 200 - e.ScrollY);
    }
}
