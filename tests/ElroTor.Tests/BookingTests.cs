using System.Globalization;
using System.Text.RegularExpressions;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.ViewModels;
using Microsoft.Maui.ApplicationModel;

namespace ElroTor.Tests;

/// <summary>
/// Class details, booking (yourself, a family member, the waiver gate), the waiting list, cancelling, the device calendar
/// and booking from a class notification (issue 9), and what ExplorEventViewModel shows for each result code.
/// </summary>
public class BookingTests(BackEnd back) : AppTest(back)
{
	readonly Api _api = new();

	/// <summary>Opens a class from the gym schedule as a user does: the gym, the class's day, then the class.</summary>
	async Task<ReservationModel> OpenClass(int id)
	{
		var c = await _api.Schedule.GetScheduleContentById(id);
		DateTime start = UtcToLocalTime.GetLocal(c.Date), end = UtcToLocalTime.GetLocal(c.DateEnd);
		// Dates and times as the app writes them, in the culture it set on its UI thread.
		var app = await MainThread.InvokeOnMainThreadAsync(() => CultureInfo.CurrentCulture);
		var item = Regex.Replace(string.Format(app, "{0:t} {1:t} {2}", start, end, c.Title), @"\s+", " ");
		Tap("Schedule");
		See("ElroTor Riverside");
		Run("tap ElroTor Central");
		See("Filter");
		if (start.Month != DateTime.Now.Month)
			Run("tap " + start.ToString("MMMM", app));
		Run("tap " + start.ToString("ddd dd", app));
		Shows(item);
		Run("tap " + item);
		See("Description");
		return c;
	}

	/// <summary>Taps each text once the screen shows it.</summary>
	void Tap(params string[] texts)
	{
		foreach (var text in texts)
		{
			See(text);
			Run("tap " + text);
		}
	}

	/// <summary>The screen shows the text, whatever the line breaks between its words.</summary>
	void Shows(string text)
	{
		if (!SpinWait.SpinUntil(() => Regex.Replace(Phone.Screen(), @"\s+", " ").Contains(text), 15000))
			Assert.Fail($"'{text}' is not on the screen:\n{Phone.Screen()}");
	}

	/// <summary>The app started and signed in through its own Infrastructure, for the view model's branches.</summary>
	async Task<UserModel> SignedIn()
	{
		Start();
		Assert.False((await ApiRequest.GetToken(new LoginModel("member@example.com", "Member123!"))).Error);
		Statics.GymInfo = await _api.Gym.GetGymInfo();
		return Statics.UserInfo = await _api.Account.GetClientInfoByEmail("member@example.com");
	}

	async Task<UserModel> Profile(int clientId) => (await _api.Account.GetClientsByGroupId(10)).Single(u => u.ClientID == clientId);

	[Fact]
	public async Task J12_a_class_opens_with_its_description_price_places_and_buttons()
	{
		LoggedIn();
		await OpenClass(300);
		Shows("Spinning");
		Shows("45 minutes of indoor cycling.");
		Shows("Price $ 12.00");
		Shows("Places 9 / 10");
		See("Book");
		NotSee("Waiting list");
	}

	[Fact]
	public async Task J13_booking_for_yourself_and_a_family_member_succeeds_once()
	{
		LoggedIn();
		var c = await OpenClass(123);
		Tap("Book", "Alex", "With membership", "Book");
		See("Successful booking");
		Assert.True(await _api.Schedule.CheckClientJoinedEventByEventID(1, 123));
		Assert.Equal(c.PeopleAttending + 1, (await _api.Schedule.GetScheduleContentById(123)).PeopleAttending);
		Tap("Done", "Book", "Alex");
		See("You already have a reservation for this event");
		NotSee("Book");
		Tap("Sam", "With membership", "Book");
		See("Successful booking");
		Assert.True(await _api.Schedule.CheckClientJoinedEventByEventID(2, 123));
	}

	[Fact]
	public async Task J13_a_class_that_needs_a_waiver_leads_to_the_waiver_page()
	{
		LoggedIn();
		await OpenClass(150);
		Tap("Book", "Sign");
		See("waiver/embedregistration");
		See("Central gym waiver");
	}

	[Fact]
	public async Task J14_a_full_class_puts_the_member_on_its_waiting_list_once()
	{
		LogIn("family@example.com", "Family123!");
		See("Manage");
		await OpenClass(310);
		See("No free places");
		NotSee("Book");
		// While a dialog is up its pulse animation keeps the phone busy: each command then waits its 4 s settle cap.
		Run("tap Waiting list", "tap Join me");
		See("You were added to the waiting list.");
		Assert.Contains(await _api.Schedule.GetClientWaitingListByClientId(2), w => w.Id == 310);
		Run("tap OK", "tap Waiting list", "tap Join me");
		See("You are already on the waiting list");
		Run("tap OK");
	}

	[Fact]
	public async Task J15_cancelling_an_own_booking_removes_it()
	{
		LoggedIn();
		// Opening an own booking looks the class up in the device calendar: the phone asks for the permission.
		Tap("Reservations", "Spinning", "Allow", "Add to calendar", "Add");
		See("The event was added to your calendar.");
		Tap("OK", "Cancel booking");
		See("Are you sure you want to cancel this reservation?");
		Run("tap 1");
		See("Your reservation was cancelled.");
		Assert.False(await _api.Schedule.CheckClientJoinedEventByEventID(1, 124));
		Tap("Remove");
		See("The event was removed from your calendar.");
		Tap("Done");
		Shows("1 Reservation");
		NotSee("Spinning");

		// The home page opens an own booking with no profile selected (the member has two): it is the member's.
		var vm = new ExplorEventViewModel(_api) { Reservation = await _api.Schedule.GetScheduleContentById(200) };
		MainThread.BeginInvokeOnMainThread(() => vm.CancelEventCommand.Execute(null));
		Run("tap 1");
		See("Your reservation was cancelled.");
		Assert.False(await _api.Schedule.CheckClientJoinedEventByEventID(1, 200));
	}

	[Fact]
	public async Task J16_adding_an_own_booking_to_the_device_calendar_asks_for_calendar_permission()
	{
		LoggedIn();
		await OpenClass(123);
		Tap("Book", "Alex", "With membership", "Book", "Add", "Don't allow");
		See("The app is not allowed to use your calendar.");
		Tap("Open");
		Assert.Contains("settings: com.ralnolix.elrotor", Phone.Outside);
		// Android asks again after a first refusal.
		Tap("Done", "Book", "Sam", "With membership", "Book", "Add", "Allow");
		See("The event was added to your calendar.");
		Tap("Done");
		Run("back");
		Tap("Reservations", "Spinning");
		See("Event already in calendar");
		NotSee("Add to calendar");
	}

	[Fact]
	public async Task A_tapped_class_notification_opens_the_booking_popup_for_that_class()
	{
		LoggedIn();
		Run("notify tap scheduleContentId=300");
		See("JoinEventPopUp");
		Shows("Spinning");
		Shows("Places 9 / 10");
		Tap("Book", "With membership", "Book");
		See("Successful booking");
		Assert.True(await _api.Schedule.CheckClientJoinedEventByEventID(1, 300));
	}

	/// <summary>
	/// Each JoinEvent code as the back end gives it (its own rules decide) for the class, profile and payment chosen on the
	/// class page, and the answer the booking popup shows. 1 (booked) is J13's.
	/// </summary>
	[Theory]
	[InlineData(2, "No free places", "There are no free places for this event.")]
	[InlineData(3, "Already booked", "You already have a reservation for this event.")]
	[InlineData(4, "Something went wrong", "The event was not found.")]
	[InlineData(5, "No valid membership found", "You have no valid membership for this event.")]
	[InlineData(6, "Not enough deposit", "Your deposit is not enough to book this event.")]
	[InlineData(7, "No profile selected", "Please select a profile.")]
	[InlineData(8, "Something went wrong", "The schedule was not found.")]
	[InlineData(9, "Waiver required", "You must sign a waiver before booking.")]
	[InlineData(10, "No more reservations", "Your membership does not allow any more reservations.")]
	[InlineData(11, "You are banned", "You are banned and cannot book events.")]
	public async Task A_booking_result_code_shows_its_answer(int code, string title, string text)
	{
		var me = await SignedIn();
		var (classId, user, payment) = code switch
		{
			2 => (310, me, 1), // full
			3 => (124, me, 1), // already booked
			4 => (140, me, 0), // not bookable online
			5 => (161, await Profile(2), 1), // a Riverside class; the family member's pass is for Central
			6 => (300, await Profile(2), 0), // on the spot, no deposit
			7 => (300, new UserModel { ClientID = 3, CardID = 1003 }, 0), // a profile of another family
			8 => (0, me, 0), // no such class
			9 => (150, me, 1), // waiver not signed
			10 => (300, me, 1), // ten upcoming bookings already
			_ => (300, me, 1), // banned
		};
		var c = await _api.Schedule.GetScheduleContentById(classId == 0 ? 300 : classId);
		if (classId == 0)
			c.Id = 999999;
		if (code == 10)
			foreach (var id in new[] { 104, 105, 106, 107, 108, 123, 125, 126 })
				Assert.Equal(1, await _api.Schedule.JoinEvent(new JoinEvenetModel(id, me.ClientID, me.Email, me.FirstName, me.LastName,
					"en", "", "", 1, "", "", 2, 1, 0, "", "", false)));
		if (code == 11)
			Back.Post($"test/ban?clientId={me.ClientID}&on=true");
		var vm = new ExplorEventViewModel(_api) { Reservation = c, ConectedUser = new() { user } };
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			await vm.SelectUserCommand.ExecuteAsync(user);
			// Code 5: the membership option as it is offered for a valid membership that has lapsed since.
			if (payment >= vm.PaymentMethod.Count)
				vm.PaymentMethod.Add(new CustumFilterModel("With membership"));
			await vm.SelectPaymentCommand.ExecuteAsync(vm.PaymentMethod[payment]);
			await vm.JoinCommand.ExecuteAsync(null);
		});
		See(title);
		See(text);
	}

	/// <summary>The JoinWaitingList codes not met in J14 (1 added, 5 already listed), and what the app shows for each.</summary>
	[Theory]
	[InlineData(300, "You could not be added to the waiting list.")]
	[InlineData(999999, "The event was not found.")]
	public async Task A_waiting_list_refusal_shows_its_answer(int classId, string text)
	{
		await SignedIn();
		var c = await _api.Schedule.GetScheduleContentById(300);
		c.Id = classId;
		var vm = new ExplorEventViewModel(_api) { Reservation = c };
		// The command shows its confirmation before the phone's UI thread takes the tap queued after it.
		MainThread.BeginInvokeOnMainThread(() => vm.JoinWaitingListCommand.Execute(null));
		Run("tap Join me");
		See(text);
		Run("tap OK");
	}
}
