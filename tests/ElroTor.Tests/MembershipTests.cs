/*
 * Checks the membership screens on the phone against the back end, reading memberships, upcoming
 * instalments, visits and freeze requests through the app's Api client with the ids that LoggedIn
 * leaves in Statics.UserInfo. Flat and SeeFlat match labels drawn on separate lines as a single
 * string. OpenRequests logs in and goes through avatar, Settings and Membership update requests,
 * so each request test starts on the requests history. Pickers open from their Not selected label,
 * and a short wait follows each choice before the next tap.
 */
using System.Text.RegularExpressions;
using ElroTor.Helpers;
using ElroTor.Infrastructure;

namespace ElroTor.Tests;

/// <summary>J19-J21: memberships, their details and update requests, against the back end (read through the app's Infrastructure).</summary>
public class MembershipTests(BackEnd back) : AppTest(back)
{
	readonly Api _api = new();

	void OpenRequests()
	{
		LoggedIn();
		Run("tap avatar", "tap Settings", "tap Membership update requests");
		See("Requests history");
	}

	[Fact]
	public async Task Manage_shows_own_and_shared_memberships_and_the_upcoming_count_and_an_unpaid_purchase_adds_none()
	{
		LoggedIn();
		Run("tap Manage memberships");
		See("Your active memberships");
		var memberships = await _api.Membership.GetMembership(Statics.UserInfo.CardID);
		var upcoming = await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID);
		Assert.Contains(memberships, m => m.IsSharedMembership);
		foreach (var m in memberships)
			Assert.Matches($@"{m.ServiceName} \S+ - \S+ Visits \w+ {(m.IsSharedMembership ? "Shared" : "(?!Shared)")}", Flat());
		SeeFlat($"Upcoming memberships {upcoming.Count} memberships");

		Run("tap Add new");
		See("Buy a membership");
		Run("tap Pay");
		See("Your active memberships");
		NotSee("Buy a membership");
		// Paying from the purchase page must leave the back end's membership count unchanged.
		Assert.Equal(memberships.Count, (await _api.Membership.GetMembership(Statics.UserInfo.CardID)).Count);
	}

	[Fact]
	public async Task A_membership_opens_its_details_with_its_visits_and_instalments()
	{
		LoggedIn();
		Run("tap Manage memberships", "tap Unlimited Monthly");
		See("Next installments");
		SeeFlat($"Unlimited Monthly {UtcToLocalTime.GetLocal(DateTime.UtcNow).AddDays(-10):d} - "); // seeded to start on the gym's day today-10
		var m = (await _api.Membership.GetMembership(Statics.UserInfo.CardID)).Single(x => x.ServiceName == "Unlimited Monthly");
		// Only visits between the membership's start and end dates with its service name are
		// expected, and they must appear in the order the back end returns them.
		var visits = (await _api.Visit.GetVisitsByClientId(Statics.UserInfo.ClientID, m.Date_start, m.Date_end)).Where(v => v.VisitName == m.ServiceName).ToList();
		// The instalments are the upcoming memberships that share this membership's recurring id.
		var instalments = (await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID)).Count(x => x.RecurringId == m.RecurringId);
		Assert.NotEmpty(visits);
		SeeFlat($"Next installments {instalments} installments");
		SeeFlat("Visits for the period " + string.Join(" ", visits.Select(v => $"{v.TimeEnter:d} {v.GymName}")));

		Run("tap Next installments");
		See("UpcomingMembershipsView");
		// Each instalment is drawn as one Grid, so the number of Grid lines in the dump must equal
		// the instalment count.
		Assert.Equal(instalments, Regex.Matches(Phone.Screen(), @"\] Grid\r?\n").Count);
	}

	[Fact]
	public async Task Requests_list_pending_and_decided_ones_a_freeze_is_sent_pending_and_a_request_opens_its_detail()
	{
		OpenRequests();
		SeeFlat("Requests history Freeze Unlimited Monthly");
		NotSee("Pending requests");

		Run("tap Create new request", "tap Send");
		See("Please select a membership.");

		var freezable = (await _api.Membership.GetMembership(Statics.UserInfo.CardID)).Single(x => x.CanFreeze);
		// The month to freeze is the earliest unpaid future instalment of the only freezable
		// membership, and it is picked by its local month name and year.
		var month = (await _api.Membership.GetFutureMemberships(Statics.UserInfo.CardID))
			.Where(x => x.RecurringId == freezable.RecurringId && !x.Paid && x.Date_start > DateTime.UtcNow).Min(x => x.Date_start);
		Run("tap Not selected", $"tap {freezable.ServiceName}", "wait 400", "tap Not selected", "tap Freeze", "wait 400",
			"tap Not selected", $"tap {UtcToLocalTime.GetLocal(month):MMMM yyyy}", "wait 400", "tap +", "type Write Going abroad", "tap Send");
		See("Request sent successfully");
		Run("tap OK");
		SeeFlat("Pending requests Freeze Unlimited Monthly");
		var pending = Assert.Single(await _api.Account.GetUnapprovedFreezeRequestsByClientId(Statics.UserInfo.ClientID));
		// The stored request must hold the typed reason, type 0 and a duration of 2, which one tap
		// on + raises from 1.
		Assert.Equal(("Going abroad", 0, 2, freezable.ServiceID), (pending.Message, pending.Type, pending.Duration, pending.ServiceId));

		Run("tap Freeze");
		See("ExploreFreezeRequest");
		SeeFlat("Freeze Unlimited Monthly");
		SeeFlat("(2) Going abroad");
		See("Pending");
	}

	[Fact]
	public async Task The_request_form_refuses_an_unfreezable_membership_a_missing_type_reason_or_month_and_caps_the_duration()
	{
		OpenRequests();
		Run("tap Create new request");
		See("Send");
		// A membership that cannot be frozen is not taken by the picker, so the field stays on Not
		// selected.
		Run("tap Not selected", "tap 10 Visits Card", "wait 400");
		SeeFlat("Membership Not selected");
		Run("tap Not selected", "tap Unlimited Monthly", "wait 400", "tap Send");
		See("Please select a request type.");
		Run("tap Not selected", "tap Freeze", "wait 400", "tap Send");
		See("Please write a reason.");
		Run("type Write Going abroad", "tap Send");
		See("Please select a start date.");
		// Three taps would reach 4 from 1, but the value must stop at 2.
		Run("tap +", "tap +", "tap +");
		SeeFlat("Duration button \"-\" 2 button \"+\" / 2"); // two unpaid instalments are left to freeze
		// None of the refused sends may leave a request on the back end.
		Assert.Empty(await _api.Account.GetUnapprovedFreezeRequestsByClientId(Statics.UserInfo.ClientID));

		// Without the upcoming instalments (the back end fails them) a membership can still be chosen.
		Back.Post("test/fail?path=GetFutureMemberships");
		// Reopening the form after the failure has been set up makes its instalments call fail,
		// which brings up the error dialog.
		Run("tap Close", "tap Create new request");
		See("Something went wrong");
		Run("tap OK", "tap Not selected", "tap Unlimited Monthly", "wait 400");
		SeeFlat("Membership Unlimited Monthly");
	}
}
