using System.Text.RegularExpressions;
using ElroTor.Infrastructure;
using ElroTor.Models;

namespace ElroTor.Tests;

/// <summary>Issue 10: my reservations and waiting list (J17).</summary>
public class ReservationsTests(BackEnd back) : AppTest(back)
{
	void SeeCount(int count, string word) =>
		Assert.True(SpinWait.SpinUntil(() => Regex.IsMatch(Phone.Screen(), $@"\n\s*{count}\s*\n\s*{word}\s*\n"), 15000), Phone.Screen());

	[Fact]
	public async Task My_reservations_list_each_members_bookings_and_the_waiting_list_can_be_left()
	{
		LoggedIn();
		var api = new Api();
		Assert.Equal(1, await api.Schedule.JoinWaitingList(new JoinEvenetModel(310, 2, "family@example.com", "Sam", "Member",
			"en", "", "", 1, "", "", 2, 0, 0, "", "", false))); // Sam waits for the full class 310 too
		Run("tap Reservations");
		See("Spinning");
		SeeCount(2, "Reservations");

		Run("tap Alex Member", "tap Sam");
		SeeCount(1, "Reservation");
		See("Yoga");
		NotSee("Spinning");
		Run("tap Waiting list", "tap Remove", "tap Remove me");
		See("No events found");
		Assert.Empty(await api.Schedule.GetClientWaitingListByClientId(2));
		Run("tap Close", "tap Sam Member", "tap Alex");
		See("Spinning");

		Run("tap Waiting list");
		See("Yoga"); // seed class 310
		Run("tap Remove", "tap Remove me");
		See("No events found");
		Assert.Empty(await new Api().Schedule.GetClientWaitingListByClientId(1));

		Run("tap Close", "tap Spinning");
		See("Cancel booking");
		// The class page then looks the booking up in the phone's calendar: the phone asks for the permission.
		See("Allow ElroTor to access your calendar?");

		// A gym in Punta Arenas: the bookings show at its clock time (UTC-3 all year).
		Back.Post($"test/zone?gymId=1&key={Uri.EscapeDataString("(UTC-03:00) Punta Arenas")}&id=America/Punta_Arenas&hours=-3");
		Start();
		Run("tap Reservations");
		See("Spinning");
		var spinning = (await new Api().Schedule.GetScheduleByClientId(1, DateTime.UtcNow.Date, DateTime.UtcNow.AddYears(1))).First(r => r.Title == "Spinning");
		See(spinning.Date.AddHours(-3).ToString("ddd d MMM, HH:mm"));
	}
}
