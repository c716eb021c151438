/*
 * Labels a half-hour slot with its start and end times in the current culture's short time format.
 */
namespace ElroTor.Views.CustomControls.ScheduleWidget;

public partial class ScheduleWidgetItem : ContentView
{
	public ScheduleWidgetItem(DateTime date)
	{
		InitializeComponent();
		lfHour.Text = date.ToString("t");
		lsHour.Text = date.AddMinutes(30).ToString("t");
	}
}
