/*
 * Walks the login flows on the phone: errors on the login form, a saved login at start, logging
 * out with and without network, the push token and the bell badge, developer mode, and a gym
 * chosen in the side bar. Start restarts the app, optionally with a command such as network off,
 * and LoggedIn reaches the main page with a member already signed in. The token that the back end
 * stored for client 1 is read through the app's Api client and compared with the token Firebase
 * gives the device.
 */
using System.Text.RegularExpressions;
using ElroTor.Infrastructure;
using Plugin.Firebase.CloudMessaging;

namespace ElroTor.Tests;

/// <summary>Issue 5: log in, start with a saved login, log out, push token and badge, developer mode, gym choice.</summary>
public class LoginTests(BackEnd back) : AppTest(back)
{
	/// <summary>
	/// Waits up to 10 seconds for a regex over the raw screen text, and on failure reports the
	/// pattern together with the screen.
	/// </summary>
	void SeeMatch(string pattern) =>
		Assert.True(SpinWait.SpinUntil(() => Regex.IsMatch(Phone.Screen(), pattern), 10000), $"/{pattern}/ is not on the screen:\n{Phone.Screen()}");

	/// <summary>
	/// Asks the back end for client 1's stored token for up to 5 seconds, because registration may
	/// arrive after the main page is seen; if nothing arrives it returns null or an empty string,
	/// which the callers' assertions then reject.
	/// </summary>
	static string StoredDeviceToken()
	{
		string stored = null;
		SpinWait.SpinUntil(() => !string.IsNullOrEmpty(stored = new Api().Account.CheckClientTokenNotificationByClientId(1).Result), 5000);
		return stored;
	}

	[Fact]
	public void J2_login_shows_its_errors_and_a_member_opens_the_main_page_with_the_device_token_stored()
	{
		Start();
		See("Log in");
		Run("tap Log in");
		See("Username");
		Run("tap Login");
		See("Fields cannot be empty.");
		// After the first attempt the same fields are addressed by position, 2 and 3, instead of
		// by label.
		Run("type Username member@example.com", "type Password wrong", "tap Login");
		See("Wrong username or password");
		Run("type 2 new@example.com", "type 3 New12345!", "tap Login");
		See("Your email is not confirmed.");
		Run("type 2 member@example.com", "type 3 Member123!", "tap Login");
		See("Manage memberships");
		See("Reservations");
		See("History");
		Assert.Equal(CrossFirebaseCloudMessaging.Current.GetTokenAsync().Result, StoredDeviceToken());
	}

	[Fact]
	public void J1_a_saved_login_opens_the_main_page_directly_or_after_a_retry_without_internet()
	{
		LoggedIn();
		// The saved login must not leave the password in the app's preferences file.
		Assert.DoesNotContain("Member123!", File.ReadAllText(Path.Combine(Phone.DataFolder, "preferences.json")));
		Start();
		See("Manage memberships");
		NotSee("Sign up");
		// Starting with the network off must show the no-internet view, and Try again after the
		// network comes back must reach the main page without a new login.
		Start("network off");
		See("== NoInternetView ==");
		Run("network on", "tap Try again");
		See("Manage memberships");
	}

	[Fact]
	public void J27_log_out_from_the_profile_returns_to_welcome_for_good()
	{
		LoggedIn();
		Run("tap avatar");
		See("Log out");
		Run("tap Log out");
		See("Sign up");
		Start();
		See("Sign up");
		NotSee("Manage memberships");

		// Without internet the login is ended all the same, once the no-internet message is answered.
		LoggedIn();
		Run("tap avatar");
		See("Log out");
		Run("network off", "tap Log out");
		// Allows up to 30 seconds for the message to appear.
		See("No internet connection", 30000);
		Run("tap OK");
		See("Sign up");
		Start();
		See("Sign up");
		NotSee("Manage memberships");
	}

	[Fact]
	public void J28_the_device_token_is_registered_and_a_push_raises_the_badge()
	{
		LoggedIn();
		Assert.NotEmpty(StoredDeviceToken());
		// Two unseen notifications come from the back end at login and show on the badge; the next push adds one.
		SeeMatch(@"\(bNoty\)\s+2\s");
		Run("notify title=Class moved body=Spinning starts at 20:30");
		SeeMatch(@"\(bNoty\)\s+3\s");
	}

	[Fact]
	public void J5_developer_mode_shows_api_errors_in_full()
	{
		Start();
		See("Log in");
		Run("tap Log in");
		See("Username");
		for (int i = 0; i < 11; i++)
			Run($"tap RalnoLix. ©{DateTime.Now.Year}.");
		See("Enable developer mode?");
		Run("type 1 DEVELOPER_PASSWORD_PLACEHOLDER", "tap Enable");
		Run("type Username member@example.com", "type Password wrong", "tap Login");
		// With developer mode on, a failed login shows the full error view with the status and the
		// failing call, GetToken.
		See("== ShowApiErrorView ==");
		See("Unauthorized");
		See("GetToken");
	}

	[Fact]
	public void J9_a_gym_chosen_in_the_side_bar_is_kept()
	{
		LoggedIn();
		Run("tap Schedule");
		See("ElroTor Central");
		See("ElroTor Riverside");
		Run("tap ElroTor Riverside");
		// The restart checks that the choice outlives the process, and the check mark after the
		// name shows the kept gym.
		Start();
		See("Manage memberships");
		Run("tap Schedule");
		See("ElroTor Riverside");
		Run("tap ElroTor Riverside");
		SeeMatch(@"ElroTor Riverside\s+✓");
	}
}
