/*
 * Drives the app on the phone through Run and See steps and checks the home tab against values
 * read live from the back end through the app's Api client, so no counts are fixed in the test.
 * Each test starts with LoggedIn, which leaves the ids that the Api calls need in
 * Statics.UserInfo. Flat joins the screen into one line, and SeeFlat polls it, so that labels
 * drawn one under another can be matched in order. Cloud QR mode is switched on the back end
 * before the app restarts, so Start has to follow the post.
 */
using System.Text.RegularExpressions;
using ElroTor.Helpers;
using ElroTor.Infrastructure;

namespace ElroTor.Tests;

/// <summary>Issue 7: the home tab (J6), the entry QR code (J7) and the personal member code (J8).</summary>
public class HomeTests(BackEnd back) : AppTest(back)
{
	readonly Api _api = new();

	/// <summary>The screen on one line, so texts drawn one under another can be matched together.</summary>
	string Flat() => Regex.Replace(Phone.Screen(), @"\s+", " ");

	/// <summary>
	/// Polls the flattened screen every 50 ms for up to 15 seconds, then asserts once more so that
	/// a timeout fails with the last screen text; a pattern that never matches costs the full 15
	/// seconds.
	/// </summary>
	void SeeFlat(string pattern)
	{
		for (var until = DateTime.Now.AddSeconds(15); DateTime.Now < until && !Regex.IsMatch(Flat(), pattern); Thread.Sleep(50)) { }
		Assert.Matches(pattern, Flat());
	}

	[Fact]
	public async Task Home_shows_the_members_cards_visits_and_todays_reservations_and_a_card_opens_its_detail()
	{
		LoggedIn();
		var user = Statics.UserInfo;
		var cards = await _api.Membership.GetMembership(user.CardID);
		var months = await _api.Visit.GetMonthlyVisitsByClientId(user.ClientID, DateTime.UtcNow.Year);
		var last = await _api.Visit.GetLastVisitByClientId(user.ClientID);
		var now = DateTime.UtcNow;
		// The window starts at the top of the current UTC hour (14:00 at 14:37) and ends one
		// minute before a day after UtcToLocalTime.GetUtc(now.Date), so reservations earlier in
		// the hour are not expected on screen.
		var today = await _api.Schedule.GetScheduleByClientId(user.ClientID, now.Date.AddHours(now.Hour), UtcToLocalTime.GetUtc(now.Date).AddDays(1).AddMinutes(-1));
		Assert.NotEmpty(cards);

		See($"{cards.Count} Memberships");
		// A month with no entry in the monthly list counts as zero. The year figure is the sum of
		// all entries, and the last visit's date is matched by .* with only its gym name checked.
		int month = months.FirstOrDefault(m => m.MonthNumber == now.Month)?.VisitsCount ?? 0;
		SeeFlat($"Visits {month} This month {months.Sum(m => m.VisitsCount)} This year Last on .*, {last.GymName}");
		See($"{today.Count} Reservation");
		foreach (var r in today) See(r.Title);

		// Tapping the first card's name must open MembershipViewPan for that same service, and
		// Close must return to the main page.
		Run($"tap {cards[0].ServiceName}");
		See($"MembershipViewPan \"{cards[0].ServiceName}\"");
		Run("tap Close");
		See("Manage memberships");
	}

	[Fact]
	public async Task The_QR_button_shows_the_cards_tag_or_in_cloud_mode_the_back_ends_code_with_its_countdown()
	{
		LoggedIn();
		Run("tap Your code");
		See("Scan the code");
		See("QR code: FC-1001");
		Run("tap Zoom out");
		See("Your code");
		NotSee("Scan the code");

		Back.Post("test/gym?gymId=1&cloudQr=true");
		Start();
		See("Your code");
		var card = (await _api.Membership.GetMembership(Statics.UserInfo.CardID))[0];
		// The expected code is generated through the Api with the first card's service, definition
		// and gym and today's local date in UTC, so the test expects the back end to give the app
		// the same code for the same arguments.
		var code = await _api.Membership.GenerateQRCode(Statics.UserInfo.ClientID, Statics.UserInfo.CardID, card.ServiceID, card.ServiceDefinitionID, DateTime.Now.Date.ToUniversalTime(), card.GymId);
		Run("tap Your code");
		// The countdown is drawn as two single digits after the code; "1 \d" accepts 10 to 19
		// seconds, followed by the back button.
		SeeFlat($@"QR code: {Regex.Escape(code.QRCode)} 1 \d \[\d+\] CustomButton \(bQrBack\)");
		// Reads both countdown digits and joins them, so "1 5" becomes 15. After 1.2 seconds the
		// value must have fallen by at least one and still be at least 1.
		int Countdown() => int.Parse(Regex.Match(Flat(), $@"{Regex.Escape(code.QRCode)} (\d \d)").Groups[1].Value.Replace(" ", ""));
		int first = Countdown();
		Thread.Sleep(1200);
		Assert.InRange(Countdown(), 1, first - 1);
		Run("tap Back");
		See("Your code");
		NotSee("Scan the code");
	}

	[Fact]
	public void A_long_press_on_the_tab_bars_avatar_shows_the_personal_member_code()
	{
		LoggedIn();
		Run("longpress gridAvatar");
		See("UserCodePan");
		var user = Statics.UserInfo;
		See(user.Email);
		// The doubled braces are literal braces, so client 1 with card 5 must show as {1}{5}.
		See($"QR code: {{{user.ClientID}}}{{{user.CardID}}}");
		Run("tap Close");
		See("Manage memberships");
	}
}
