/*
 * A modal page for picking a date range on a month calendar. The constructor fixes the latest
 * pickable day and the month on show. On appearing, DisplayCalendar builds DayModel entries for
 * that month on a worker thread, padded with hidden placeholders so day 1 lands under its weekday,
 * and MarkDays then pushes them to the grid. Taps on day cells go to SelectDay, which updates the
 * two ends and redraws through MarkDays; the arrow buttons and the month and year lists move the
 * shown month and rebuild the calendar. Close clears the end date before leaving, so callers can
 * tell a cancel from Done.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
	Grid fade, mainGrid;
	Image shadow;
	CustomButton bClose, bPrevMonth, bNextMonth, bDone;
	Label lDateStart, lDateEnd, cMonth, larrowM, cYear, larrowY, lM, lTu, lWe, lTh, lFr, lSa, lSu;
	Border bMonths, bYears;
	CollectionView cvMonths, cvYears, gCalendar;
	ActivityIndicator aiLoad;

	/// <summary>
	/// Placeholders and days of the shown month in grid order; DisplayCalendar replaces it with a
	/// new list on every rebuild.
	/// </summary>
	List<DayModel> _days = new();
	// First and last day of the month on show, and the last day that can be picked.
	DateTime _startDate, _loadedPeriod, _endDateOfMark;
	/// <summary>
	/// Backing fields for the range; the setters and SelectDay store only the date part.
	/// </summary>
	DateTime? _dateStart, _dateEnd;

	/// <summary>First day of the picked range (null until picked).</summary>
	public DateTime? DateStart { get => _dateStart; set { _dateStart = value?.Date; MarkDays(); } }
	/// <summary>Last day of the picked range; null when the sheet was closed without Done.</summary>
	public DateTime? DateEnd { get => _dateEnd; set { _dateEnd = value?.Date; MarkDays(); } }

	/// <summary>
	/// Leaves _startDate and _endDateOfMark at their DateTime defaults.
	/// </summary>
	public SelectPeriod()
	{
		InitializeComponent();

	}

	/// <summary>Opens on the month of start; days after today up to end can be picked.</summary>
	public SelectPeriod(DateTime start, DateTime end) : this()
	{
		_endDateOfMark = end;
		SetMonth(start);
		// AbbreviatedDayNames starts at Sunday, so with Monday first each label takes the next
		// name: lM gets names[1], and lSu gets names[(6+1)%7], the Sunday name.
		var first = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Monday ? 1 : 0;
		var names = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
		var labels = new[] { lM, lTu, lWe, lTh, lFr, lSa, lSu };
		for (int i = 0; i < 7; i++) labels[i].Text = names[(i + first) % 7];
		// Writes the field, not DateEnd, so no redraw runs while the page closes.
		bClose.Action = new AsyncRelayCommand(() => { _dateEnd = null; return Navigation.PopModalAsync(); });
		bDone.Action = new AsyncRelayCommand(() => Navigation.PopModalAsync());
		bPrevMonth.Action = new AsyncRelayCommand(() => ChangeMonth(-1));
		bNextMonth.Action = new AsyncRelayCommand(() => ChangeMonth(1));
	}

	void SetMonth(DateTime date)
	{
		_startDate = new DateTime(date.Year, date.Month, 1);
		// For a date of 15 March this gives 1 March, and 1 April minus one day, 31 March.
		_loadedPeriod = _startDate.AddMonths(1).AddDays(-1);
	}

	Task ChangeMonth(int step)
	{
		var month = _startDate.AddMonths(step);
		// Refuses a month whose next month begins on or before today, since all its days are past,
		// and a month starting after the last pickable day.
		if (month.AddMonths(1) <= DateTime.Now.Date || month > _endDateOfMark)
			return Task.CompletedTask;
		SetMonth(month);
		return DisplayCalendar(_startDate);
	}

	/// <summary>Marks the picked range on the calendar, shows it in the header and offers Done once both ends are set.</summary>
	void MarkDays()
	{
		// Returns without drawing while lDateStart is null, because the property setters can call
		// this before the controls are in place.
		if (lDateStart is null)
			return;
		// A copy: the list may still be growing while the next month loads.
		var days = _days.ToArray();
		foreach (var day in days.Where(x => x.IsVisible))
		{
			day.IsFirst = day.Date == _dateStart;
			day.IsLast = day.Date == _dateEnd;
			// Lifted comparisons with a null end are false, so no day is banded until both ends
			// are set.
			day.IsMarked = day.Date >= _dateStart && day.Date <= _dateEnd;
		}
		// A new array is assigned each time so the grid picks up the changed flags.
		gCalendar.ItemsSource = days;
		lDateStart.Text = _dateStart?.ToShortDateString() ?? LocalizationHelper.GetText("NotSelected");
		lDateEnd.Text = _dateEnd?.ToShortDateString() ?? LocalizationHelper.GetText("NotSelected");
		bDone.IsVisible = _dateStart.HasValue && _dateEnd.HasValue;
	}

	/// <summary>A tap on a day starts a new range, or ends the one started (a day before the start starts it again).</summary>
	void SelectDay(object sender, TappedEventArgs e)
	{
		// Ignores placeholders and disabled days, even though their cells are already disabled by
		// binding.
		if (sender is not BindableObject { BindingContext: DayModel { IsEnabled: true } day })
			return;
		// Tapping the start day again while no end is set makes a one-day range, since that day is
		// not earlier than the start.
		if (_dateStart is null || _dateEnd is not null || day.Date < _dateStart)
		{
			_dateStart = day.Date;
			_dateEnd = null;
		}
		else
			_dateEnd = day.Date;
		MarkDays();
	}

	async void PopupPage_Appearing(object sender, EventArgs e)
	{
		Statics.IsPopUp = true;
		await DisplayCalendar(_startDate);
		// The shadow and fade layers only fade in after the days are built.
		await Animations.RunTogether(Animations.FadeTo(shadow, 0.5), Animations.FadeTo(fade, 0.5));
	}

	void PopupPage_Unloaded(object sender, EventArgs e) => Statics.IsPopUp = false;

	void CloseMonthsYears(object sender, TappedEventArgs e) => ShowList(null);

	void OpenMonthsList(object sender, TappedEventArgs e)
	{
		var names = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
		// Months are numbered 1 to 12 and names is zero-based, hence m - 1; the shown month is
		// flagged as selected.
		cvMonths.ItemsSource = Enumerable.Range(1, 12).Select(m => new CustumFilterModel(m, names[m - 1], "\uEBCC", m == _startDate.Month)).ToList();
		ShowList(bMonths);
	}

	void OpenYearsList(object sender, TappedEventArgs e)
	{
		// Lists the years from the current one to the last pickable one; if the end year is
		// already past, Math.Max keeps the current year as the single entry.
		cvYears.ItemsSource = Enumerable.Range(DateTime.Now.Year, Math.Max(1, _endDateOfMark.Year - DateTime.Now.Year + 1))
			.Select(y => new CustumFilterModel(y, y.ToString(), "\uEBCC", y == _startDate.Year)).ToList();
		ShowList(bYears);
	}

	void ShowList(Border open)
	{
		// Shows only the given list at 380 high and collapses the other; null collapses both.
		foreach (var b in new[] { bMonths, bYears })
		{
			b.IsVisible = b == open;
			b.HeightRequest = b == open ? 380 : 0;
		}
	}

	async void SelectMonth(object sender, TappedEventArgs e)
	{
		if ((sender as BindableObject)?.BindingContext is CustumFilterModel month)
			await PickMonth(new DateTime(_startDate.Year, month.Id, 1));
	}

	async void SelectYear(object sender, TappedEventArgs e)
	{
		if ((sender as BindableObject)?.BindingContext is CustumFilterModel year)
			await PickMonth(new DateTime(year.Id, _startDate.Month, 1));
	}

	Task PickMonth(DateTime month)
	{
		ShowList(null);
		SetMonth(month);
		return DisplayCalendar(_startDate);
	}

	class MonthTemplateLoader
	{
		public SelectPeriod root;
		/// <summary>
		/// Builds one item view from the template that root supplies.
		/// </summary>
		public object LoadDataTemplate() => root.CreateMonthTemplate().CreateContent();
	}

	class YearTemplateLoader
	{
		public SelectPeriod root;
		public object LoadDataTemplate() => root.CreateYearItemTemplate().CreateContent();
	}

	/// <summary>One calendar day: its number over a band that shows when the day is in the picked range.</summary>
	class DayTemplateLoader
	{
		public SelectPeriod root;
		public object LoadDataTemplate()
		{
			// The band is drawn under the number and lies in the same grid cell.
			var band = new BoxView { Margin = new Thickness(-1, 4, 0, 4) };
			band.SetDynamicResource(BoxView.ColorProperty, "Primary");
			band.SetBinding(VisualElement.IsVisibleProperty, nameof(DayModel.IsMarked));
			var day = new Label { FontFamily = "SemiBold", FontSize = 18, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
			// %d formats the day of the month without a leading zero.
			day.SetBinding(Label.TextProperty, new Binding(nameof(DayModel.Date), stringFormat: "{0:%d}"));
			day.SetDynamicResource(Label.TextColorProperty, "Primary");
			var cell = new Grid { HeightRequest = 50, Children = { band, day } };
			cell.SetBinding(VisualElement.IsVisibleProperty, nameof(DayModel.IsVisible));
			cell.SetBinding(VisualElement.IsEnabledProperty, nameof(DayModel.IsEnabled));
			var tap = new TapGestureRecognizer();
			tap.Tapped += root.SelectDay;
			cell.GestureRecognizers.Add(tap);
			return cell;
		}
	}

	private async Task DisplayCalendar(DateTime startDate)
	{
		// Not awaited: the header and indicator updates are queued while the days are built below.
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
			// Walks the fields set by SetMonth; the parameter is used only for the header.
			for (DateTime dt = _startDate; dt <= _loadedPeriod; dt = dt.AddDays(1))
			{
				int item = (int)dt.DayOfWeek;
				if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Monday)
				{
					// With Monday first, Sunday (0) moves to column 6 and the other days shift
					// down one; a month starting on Wednesday gets two placeholders, or three with
					// Sunday first.
					dayOfWeek = item - 1 == -1 ? 6 : item - 1;
				}
				else
				{
					dayOfWeek = item;
				}
				if (dt.Day == 1)
				{
					for (int i = 0; i < dayOfWeek; i++)
					{
						_days.Add(new()
						{
							IsVisible = false,
						});
					}
				}

				// Saturday and Sunday are flagged as weekend; only days after today and up to the
				// end date can be tapped.
				_days.Add(new DayModel(dt, item == 0 || item == 6)
				{
					IsEnabled = dt.Date > DateTime.Now.Date && dt.Date <= _endDateOfMark.Date,
				});
			}

			await MainThread.InvokeOnMainThreadAsync(() =>
			{
				MarkDays();
				aiLoad.IsVisible = false;
			});
		});
	}
}
