/*
 * Displays one reservation through XAML bindings; the caller places it by margin and sizes it by
 * height and width.
 */
using ElroTor.Models;

namespace ElroTor.Views.CustomControls.ScheduleWidget;

public partial class ScheduleWidgetContent : ContentView
{
	public ScheduleWidgetContent(ReservationModel resevation, Thickness thickness, double height, double widht)
	{
		InitializeComponent();
		BindingContext = resevation;
		Margin = thickness;
		HeightRequest = height;
		WidthRequest = widht;
	}
}
