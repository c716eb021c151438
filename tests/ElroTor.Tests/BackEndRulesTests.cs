using ElroTor.Infrastructure;
using ElroTor.Models;

namespace ElroTor.Tests;

/// <summary>The back end's rules that the jobs rest on, called through the app's own Infrastructure classes.</summary>
public class BackEndRulesTests(BackEnd back) : AppTest(back)
{
	readonly Api _api = new();

	async Task<UserModel> Member(string email = "member@example.com", string password = "Member123!")
	{
		Start();
		Statics.ApiAddress = Back.Api;
		var token = await ApiRequest.GetToken(new LoginModel(email, password));
		Assert.False(token.Error, token.ErrorText);
		return Statics.UserInfo = await _api.Account.GetClientInfoByEmail(email);
	}

	/// <summary>
	/// A join request for class classId. Payment method 1 is the membership path in Join, so a
	/// valid membership is needed.
	/// </summary>
	static JoinEvenetModel Booking(UserModel user, int classId, int paymentMethod = 1) =>
		new(classId, user.ClientID, user.Email, user.FirstName, user.LastName, "en", "", "", 1, "", "", 2, paymentMethod, 0, "", "", false);

	[Fact]
	public async Task Login_refuses_a_wrong_password_and_an_unconfirmed_account()
	{
		Start();
		Statics.ApiAddress = Back.Api;
		var wrong = await ApiRequest.GetToken(new LoginModel("member@example.com", "wrong"));
		Assert.True(wrong.Error);
		Assert.Contains("Invalid credentials.", wrong.ErrorText);
		var unconfirmed = await ApiRequest.GetToken(new LoginModel("new@example.com", "New12345!"));
		Assert.Contains("Email confirmation requiered.", unconfirmed.ErrorText);
	}

	[Fact]
	public async Task Booking_answers_its_codes_in_order_and_leaving_frees_the_place()
	{
		var member = await Member();
		// Expected results: 999999 is no class (8), 140 is not bookable (4), 150 needs a waiver
		// (9), 310 is full (2), and 300 books (1) and then counts as already booked (3).
		Assert.Equal(8, await _api.Schedule.JoinEvent(Booking(member, 999999)));
		Assert.Equal(4, await _api.Schedule.JoinEvent(Booking(member, 140)));
		Assert.Equal(9, await _api.Schedule.JoinEvent(Booking(member, 150)));
		Assert.Equal(2, await _api.Schedule.JoinEvent(Booking(member, 310)));
		var before = await _api.Schedule.GetScheduleContentById(300);
		Assert.Equal(1, await _api.Schedule.JoinEvent(Booking(member, 300)));
		Assert.Equal(3, await _api.Schedule.JoinEvent(Booking(member, 300)));
		// PeopleAttending rises by exactly one because attendance is seed Others plus stored
		// bookings.
		Assert.Equal(before.PeopleAttending + 1, (await _api.Schedule.GetScheduleContentById(300)).PeopleAttending);
		Assert.True(await _api.Schedule.LeavePublicEvent(300, member.ClientID, 1));
		Assert.Equal(before.PeopleAttending, (await _api.Schedule.GetScheduleContentById(300)).PeopleAttending);
		Back.Post($"test/ban?clientId={member.ClientID}&on=true");
		// The ban check comes before the duplicate, capacity and membership checks, so 11 is
		// returned although class 300 has a free place again.
		Assert.Equal(11, await _api.Schedule.JoinEvent(Booking(member, 300)));
	}

	[Fact]
	public async Task Waiting_list_refuses_a_second_place_and_frees_a_removed_one()
	{
		var member = await Member();
		// Code 5 means the member is already on class 310's waiting list in the seed.
		Assert.Equal(5, await _api.Schedule.JoinWaitingList(Booking(member, 310)));
		var waiting = await _api.Schedule.GetClientWaitingListByClientId(member.ClientID);
		// A list entry's Id is the class id. Its WaitingListID is the key that
		// RemoveFromWaitingList matches.
		var place = Assert.Single(waiting, w => w.Id == 310);
		Assert.True(await _api.Schedule.RemoveFromWaitingList(member.ClientID, place.WaitingListID));
		Assert.DoesNotContain(await _api.Schedule.GetClientWaitingListByClientId(member.ClientID), w => w.Id == 310);
		Assert.Equal(1, await _api.Schedule.JoinWaitingList(Booking(member, 310)));
	}

	[Fact]
	public async Task A_freeze_request_is_stored_pending()
	{
		var member = await Member();
		var request = new CreateFreezeRequestModel
		{
			ClientID = member.ClientID, CardId = member.CardID, ServiceId = 501, Type = 0, Message = "holiday",
			Duration = 1, StartFreezeDate = DateTime.Today.AddDays(3), PaymentServiceType = 1, GymId = 1,
		};
		// The request starts three days ahead for service 501. It must then be listed among the
		// unapproved requests.
		Assert.True(await _api.Account.AddFreezeRequest(request));
		var pending = await _api.Account.GetUnapprovedFreezeRequestsByClientId(member.ClientID);
		Assert.Contains(pending, r => r.Message == "holiday");
	}
}
