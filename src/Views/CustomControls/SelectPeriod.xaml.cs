using ElroTor.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
	public SelectPeriod()
	{
		InitializeComponent();

	}

	private async Task DisplayCalendar(DateTime startDate)
	{
		MainThread.InvokeOnMainThreadAsync(() =>
		{
			cMonth.Text = startDate.ToString("MMMM");
			cYear.Text = startDate.ToString("yyyy");

			aiLoad.IsVisible = true;

		});

		await Task.Run(async () =>
		{
			_days = new List<DayModel>();
			int dayOfWeek = 0;
			for (DateTime dt = _startDate; dt <= _loadedPeriod; dt = dt.AddDays(1))
			{
				int item = (int)dt.DayOfWeek;
				if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Monday)
				{
					// Shifts to a Monday-first column, so Sunday (0) becomes 6 and Wednesday (3)
					// becomes column 2.
					dayOfWeek = item - 1 == -1 ? 6 : item - 1;
				}
				else
				{
					dayOfWeek = item;
				}
				if (dt.Day == 1)
				{
					// Hidden placeholders pad the first of each month into its weekday column.
					for (int i = 0; i < dayOfWeek; i++)
					{
						_days.Add(new()
						{
							IsVisible = false,
						});
					}
				}

				// The weekend flag uses the raw DayOfWeek, so Sunday is 0 and Saturday is 6 in any
				// culture.
				DayModel day = new DayModel(dt, item == 0 || item == 6)
				{
					IsEnabled = dt.Date > DateTime.Now.Date && dt.Date <= _endDateOfMark.Date,
				};
				_days.Add(day);
			}

			// Runs only after the whole list is built.
			await MainThread.InvokeOnMainThreadAsync(() =>
			{
				MarkDays();
				aiLoad.IsVisible = false;
			});
		});
	}
}
