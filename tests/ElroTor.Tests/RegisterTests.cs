/*
 * Covers account creation and password recovery on the phone, and opening the registration wizard
 * directly by its route. The registration test posts to the back end's login endpoint itself to
 * show that the new account exists but is unconfirmed. It then opens the last mail to confirm the
 * account before logging in with the address that contains a plus sign.
 */
using System.Text;

namespace ElroTor.Tests;

/// <summary>Issue 6: register through the web portal, recover a forgotten password.</summary>
public class RegisterTests(BackEnd back) : AppTest(back)
{
	[Fact]
	public void J3_registering_on_the_portal_shows_the_confirm_your_email_screen()
	{
		Start();
		See("Sign up");
		Run("tap Sign up");
		See("Create an account");
		Run("type First Nina", "type Last Novak", "type Email nina+gym@example.com", "type Phone 5550100", "type Password Nina1234!", "tap Register");
		See("Successful registration");
		NotSee("Create an account");
		// The raw reply must equal the back end's unconfirmed-email text word for word.
		var login = Back.Http.PostAsync("api/Login", new StringContent("{\"UserName\":\"nina+gym@example.com\",\"Password\":\"Nina1234!\"}", Encoding.UTF8, "application/json")).Result;
		Assert.Equal("Email confirmation requiered.", login.Content.ReadAsStringAsync().Result);

		// Confirmed, the address with its plus sign logs in.
		Back.OpenLastMail();
		LogIn("nina+gym@example.com", "Nina1234!");
		See("Manage");
	}

	[Fact]
	public void J4_recovering_a_password_checks_the_address_and_sends_the_mail()
	{
		Start();
		See("Log in");
		Run("tap Log in");
		See("Username");
		Run("tap Forgot password?");
		See("Reset password");
		Run("tap Send");
		See("Fields cannot be empty.");
		// An address that is malformed is refused on the form, and an unknown address is refused
		// only by the back end's answer.
		Run("type Email bad-address");
		See("Invalid email address.");
		Run("type 2 nobody@example.com");
		See("Email doesn't exist.");
		Run("type 2 member@example.com");
		See("Check your email");
	}

	[Fact]
	public void The_registration_wizard_opens_by_its_route_and_pages_between_its_steps()
	{
		Start();
		See("Sign up");
		// The navigation call is dispatched to the main thread and waited for before the screen is
		// checked.
		MainThread.InvokeOnMainThreadAsync(() => Services.NavigationService.NavigateTo(nameof(Views.RegistrationViews.RegistrationView))).Wait();
		See("Terms and conditions");
		Run("tap Next");
		See("Personal information");
		Run("tap Back");
		See("Terms and conditions");
	}
}
