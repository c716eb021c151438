/*
 * Checks that a fresh start with no saved login opens the welcome screen, and that its Log in
 * leads to the login form.
 */
namespace ElroTor.Tests;

public class StartTests(BackEnd back) : AppTest(back)
{
	[Fact]
	public void With_no_saved_login_the_app_opens_on_the_welcome_screen()
	{
		Start();
		See("Log in");
		See("Sign up");
		Run("tap Log in");
		See("Username");
	}
}
