/*
 * Checks the header bell against the back end. The list must show every unseen notification and
 * older ones with their ages, and closing it must clear both the badge and the back end's unseen
 * list. A later push must raise the badge to 1 and, when tapped, open the list.
 */
using System.Text.RegularExpressions;
using ElroTor.Infrastructure;

namespace ElroTor.Tests;

/// <summary>Issue 13: the header bell's notifications (J22), pushes received and tapped.</summary>
public class NotificationTests(BackEnd back) : AppTest(back)
{
	/// <summary>The number on the bell, or null when it has none.</summary>
	string Badge() => Regex.Match(Phone.Screen(), @"\(bNoty\)\r?\n\s+(\d+)\r?\n") is { Success: true } m ? m.Groups[1].Value : null;

	[Fact]
	public async Task The_bell_lists_new_and_older_notifications_closing_marks_them_seen_and_pushes_raise_the_badge_or_open_the_list()
	{
		LoggedIn();
		var api = new Api();
		var unseen = await api.Account.GetNotificationByClientId(Statics.UserInfo.ClientID, false);
		Assert.NotEmpty(unseen);

		Run("tap bNoty");
		See("You have new notifications");
		foreach (var n in unseen) See(n.Title);
		See("Welcome");
		See("Before 3 days");
		Assert.Matches(@"Before \d+ min", Phone.Screen());

		Run("tap New timetable");
		See("https://example.com/timetable");
		Run("tap Close");
		Run("tap back.png");
		See("Manage memberships");
		Assert.Null(Badge());
		// Waits for the back end to record the notifications as seen by polling every 50 ms, for
		// about 5 seconds at most, before the final check.
		for (int i = 0; i < 100 && (await api.Account.GetNotificationByClientId(Statics.UserInfo.ClientID, false)).Any(); i++) Thread.Sleep(50);
		Assert.Empty(await api.Account.GetNotificationByClientId(Statics.UserInfo.ClientID, false));

		Run("notify title=x");
		// The badge after the push is polled the same way, for up to about 5 seconds.
		for (int i = 0; i < 100 && Badge() == null; i++) Thread.Sleep(50);
		Assert.Equal("1", Badge());
		Run("notify tap");
		See("NotificationsPan");
		See("Welcome");
	}
}
