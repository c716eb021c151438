using System.Globalization;
using ElroTor.Helpers;

namespace ElroTor.Tests;

/// <summary>Issue 8: the gym schedule (J10) and its filter (J11).</summary>
public class ScheduleTests(BackEnd back) : AppTest(back)
{
	DateTime _month = DateTime.Today;

	// The seed's classes fall on the gym's local (UTC+2) days; the phone's clock here runs in UTC.
	static DateTime GymToday => UtcToLocalTime.GetLocal(DateTime.UtcNow).Date;

	void OpenSchedule()
	{
		LoggedIn();
		Run("tap Schedule");
		See("Select your gym");
		Run("tap ElroTor Central");
		See("Places:");
		if (GymToday != DateTime.Today) Day(GymToday);
	}

	/// <summary>Taps a day in the calendar strip, first stepping to its month with the month buttons.</summary>
	void Day(DateTime day)
	{
		while (_month.Month != day.Month || _month.Year != day.Year)
		{
			int step = day > _month ? 1 : -1;
			_month = _month.AddMonths(step);
			Run($"tap {_month:MMMM}");
			See(_month.AddMonths(step).ToString("MMMM"));
		}
		Run($"tap {CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName(day.DayOfWeek)[..3]} {day:dd}");
	}

	[Fact]
	public void The_schedule_shows_the_classes_of_a_day_and_month_and_answers_a_tap_on_a_class()
	{
		OpenSchedule();
		See("Yoga");
		See("Instructor: Maria Ivanova");
		See("Zone: Main hall");
		See("Places: 5 / 20");

		Day(GymToday.AddDays(1));
		See("Places: 9 / 10");
		Run("tap Personal Training");
		See("This event cannot be booked online.");
		Run("tap OK");

		// Seed class 170 is 20 days away: always in the month before (1st-20th) or after.
		Day(GymToday.AddDays(GymToday.Day <= 20 ? -20 : 20));
		See("Zone: Ring");
		Back.Post("test/ban?clientId=1&on=true");
		Run("tap Boxing");
		See("You are banned");
		Run("tap Unban");
		Assert.Contains(Phone.Outside, o => o.Contains("account/IndexV2"));
	}

	[Fact]
	public void Filtering_by_an_area_shows_only_its_classes_and_its_chip_removes_the_filter()
	{
		OpenSchedule();
		Day(GymToday.AddDays(1));
		See("Personal Training");
		Run("tap Filter");
		See("Zones");
		Run("tap 5", "tap 4", "tap 3"); // the Instructors, Zones and Activities switches, bottom up
		See("Peter Georgiev");
		See("Ring");
		See("Boxing");

		Run("tap Cycling studio", "tap Filter");
		See("Zone: Cycling studio");
		NotSee("Personal Training");

		Run("tap Cycling studio"); // the chip over the list opens the filter, where its chip removes it
		See("Selected filters");
		Run("tap Cycling studio", "tap Close");
		See("Personal Training");
		See("Zone: Cycling studio");

		// The schedule does not load (the back end fails it); a filter applied then finds nothing to filter.
		Back.Post("test/fail?path=GetSchedules");
		Start();
		Run("tap Schedule");
		See("Something went wrong");
		Run("tap OK", "tap Filter");
		See("Zones");
		Run("tap 4"); // the Zones switch
		See("Cycling studio");
		Run("tap Cycling studio", "tap Filter");
		See("Try again");
	}
}
