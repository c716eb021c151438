using System.Text.RegularExpressions;
using ElroTor.Helpers;
using ElroTor.Infrastructure;

namespace ElroTor.Tests;

/// <summary>J18: the history tab, against what the back end stores (read through the app's Infrastructure).</summary>
public class HistoryTests(BackEnd back) : AppTest(back)
{
	readonly Api _api = new();

	// The gym's local date, days from today (the seed places its items so).
	static DateTime Day(int days) => UtcToLocalTime.GetLocal(DateTime.UtcNow).Date.AddDays(days);

	// The month window the history asks the back end for.
	static (DateTime, DateTime) Month(DateTime d) =>
		(UtcToLocalTime.GetUtc(new DateTime(d.Year, d.Month, 1)), UtcToLocalTime.GetUtc(new DateTime(d.Year, d.Month, 1).AddMonths(1)).AddSeconds(-1));

	// The chart's month label.
	static string Abbr(int month) => new DateTime(2000, month, 1).ToString("MMMM")[..3];

	// The history opens on the current month; a user goes back a year and picks the month.
	void ShowMonth(DateTime d)
	{
		if (d.Year != DateTime.UtcNow.Year) Run("tap prevYear");
		if (d.Month != DateTime.UtcNow.Month) Run($"tap {Abbr(d.Month)}");
	}

	void OpenHistory()
	{
		LoggedIn();
		Run("tap History");
		See("Visits and services");
	}

	[Fact]
	public async Task History_shows_the_months_cards_and_the_years_visits_and_an_earlier_month_opens_its_items()
	{
		OpenHistory();
		var year = await _api.Visit.GetMonthlyVisitsByClientId(Statics.UserInfo.ClientID, DateTime.UtcNow.Year);
		Assert.Equal(12, year.Count);
		SeeFlat(string.Join(" ", year.Select(m => $"{m.VisitsCount} {Abbr(m.MonthNumber)}")));

		var (start, end) = Month(DateTime.UtcNow);
		var cards = await _api.Membership.GetPassMemberhips(Statics.UserInfo.CardID, start, end);
		Assert.NotEmpty(cards);
		Run("tap Memberships");
		foreach (var m in cards) SeeFlat($"{m.ServiceName} {m.Date_start:dd MMMM} {m.Date_end:dd MMMM}");

		Run("tap Visits and services");
		var day = Day(-33);
		ShowMonth(day);
		var item = $"{day:dd} {day:MMMM yyyy} ElroTor Central Visit Unlimited Monthly 18:00";
		SeeFlat(item);
		NotSee($"{Day(0):MMMM yyyy}");
		Run($"tap {day:dd} {day:MMMM yyyy}");
		See("VisitProductPan");
		See($"date {day:yyyy-MM-dd}");
		Run("back");
		SeeFlat(item); // the detail left the visit's time as it was

		// Another month, then this one again while the other month's visits are still on their way.
		Back.Post("test/slow?path=GetVisitsByClientId&ms=6000");
		Run($"tap {Abbr(DateTime.UtcNow.Month)}", $"tap {Abbr(day.Month)}", "wait 7000");
		SeeFlat(item);
	}

	[Fact]
	public async Task The_timeline_has_one_header_a_local_day_newest_first_with_that_days_items_under_it()
	{
		OpenHistory();
		var day = Day(-2); // a product at 17:30 and a visit at 11:00 on one day
		ShowMonth(day);
		SeeFlat($"{day:dd} {day:MMMM yyyy} Protein shake Product 1 piece 17:30 ElroTor Riverside Visit 10 Visits Card 11:00");

		var (start, end) = Month(day);
		var visits = await _api.Visit.GetVisitsByClientId(Statics.UserInfo.ClientID, start, end);
		var products = await _api.Product.GetProductsByClientId(Statics.UserInfo.ClientID, start, end);
		var days = visits.Select(v => v.TimeEnter).Concat(products.Select(p => p.Date))
			.Select(d => UtcToLocalTime.GetLocal(d).Day).Distinct().OrderDescending().ToList();
		var headers = Regex.Matches(Flat(), $@"\b(\d\d) {day:MMMM yyyy}").Select(m => int.Parse(m.Groups[1].Value)).ToList();
		Assert.Equal(days, headers);
	}
}
