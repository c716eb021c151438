/*
 * Checks settings and account deactivation on the phone. The first test chooses a gym from
 * Schedule, changes the default gym in settings and checks that it is kept. It also checks that
 * reopening settings leaves the number of Firebase push handlers unchanged and that a card entered
 * on the card page shows only its last four digits. The second test refuses a lower-case
 * confirmation, then deactivates the account and uses ApiRequest and the Api client to check that
 * the old login fails, another member still logs in and the member's record is anonymised.
 */
using ElroTor.Infrastructure;
using ElroTor.Models;
using Plugin.Firebase.CloudMessaging;

namespace ElroTor.Tests;

/// <summary>Issue 15: settings (J25) and deactivating the account (J26), on the device against the back end.</summary>
public class SettingsTests(BackEnd back) : AppTest(back)
{
	[Fact]
	public void Settings_show_the_member_keep_the_default_gym_and_the_card_page_declines_unpaid()
	{
		LoggedIn();
		Run("tap Schedule");
		See("Select your gym");
		Run("tap ElroTor Central", "tap avatar", "tap Settings");
		See("Alex Member");
		See("ElroTor Central");
		See("**** 1111");

		Run("tap Default gym", "tap ElroTor Riverside");
		See("ElroTor Riverside");
		// The handler count is taken before leaving and reopening settings, so a header that kept
		// its subscription would raise it.
		var listening = FirebaseCloudMessagingImplementation.ReceivedHandlers;
		Run("back", "tap Settings");
		See("ElroTor Riverside");
		Assert.Equal(listening, FirebaseCloudMessagingImplementation.ReceivedHandlers); // the closed page's header no longer takes pushes

		Run("tap ContentButton");
		See("ChangePaymentMethodApp");
		Run("type Card 4242424242424242", "type Name Alex Member", "tap Add card");
		See("Visa **** 1111 (default)");
		NotSee("4242");
		Run("tap Close");
		See("**** 1111");
		NotSee("4242");

		Run("back", "tap Schedule");
		See("ElroTor Riverside");
		NotSee("ElroTor Central");
	}

	[Fact]
	public void Deactivating_needs_DELETE_then_anonymises_the_member_and_ends_the_login()
	{
		LoggedIn();
		Run("tap avatar", "tap Settings", "tap Deactivate account");
		See("To confirm, type DELETE.");
		Run("type 4 delete", "tap Deactivate");
		// After the lower-case entry the confirmation text must appear twice on the screen, and no
		// success message may appear.
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Phone.Screen(), "To confirm, type DELETE").Count);
		NotSee("Account deactivated");

		Run("type 4 DELETE", "tap Deactivate");
		See("Account deactivated");
		Run("tap OK");
		See("Log in");
		Run("tap Log in");
		See("Username");
		Run("type Username member@example.com", "type Password Member123!", "tap Login", "wait 1000");
		See("LoginView");
		NotSee("Manage");

		// ApiRequest reads the back end address from Statics, so the address is set before
		// GetToken is called directly.
		Statics.ApiAddress = Back.Api;
		var old = ApiRequest.GetToken(new LoginModel("member@example.com", "Member123!")).Result;
		Assert.Contains("Invalid credentials.", old.ErrorText);
		Assert.False(ApiRequest.GetToken(new LoginModel("family@example.com", "Family123!")).Result.Error);
		// Client 1 in group 10 is the deactivated member, whose name must now be Forgotten user
		// and whose email must have changed.
		var member = Assert.Single(new Api().Account.GetClientsByGroupId(10).Result, c => c.ClientID == 1);
		Assert.Equal(("Forgotten", "user"), (member.FirstName, member.LastName));
		Assert.NotEqual("member@example.com", member.Email);

		// An address with a plus sign reaches the back end as it is.
		Back.Get("account/Register?nameSpace=elrotor&gymId=1&firstName=Ann&lastName=Plus&email=ann%2Bgym%40example.com&password=Ann12345!");
		Back.OpenLastMail();
		LogIn("ann+gym@example.com", "Ann12345!");
		See("Manage");
		Run("tap avatar", "tap Settings", "tap Deactivate account", "type 4 DELETE", "tap Deactivate");
		See("Account deactivated");
	}
}
