namespace ElroTor.Tests;

/// <summary>Issue 14: the profile tab (J23) and waivers (J24), on the device against the back end.</summary>
public class ProfileTests(BackEnd back) : AppTest(back)
{
	[Fact]
	public void The_profile_tab_shows_the_member_the_family_the_deposit_and_the_waiver_count()
	{
		LoggedIn();
		Run("tap avatar");
		See("member@example.com");
		See("Alex");
		See("Sam");
		See("40.00");
		See("1 waiver");
	}

	[Fact]
	public void A_waiver_signed_in_the_portal_is_counted_listed_found_and_opened()
	{
		LoggedIn();
		Run("tap avatar");
		See("1 waiver");
		Back.Post("test/name?clientId=1&first=Alexander"); // the gym updates the member's name meanwhile
		Run("tap Sign a new waiver");
		See("Select gym");
		Run("tap ElroTor Central");
		See("Central gym waiver");
		Run("type Email member@example.com", "type Full Alex Member", "tap I agree", "tap Sign");
		See("Waiver created");
		Run("tap Cancel");
		See("2 waivers");
		See("Alexander");
		Assert.DoesNotContain("WebPortalView", Phone.Screen());

		Run("tap Open the list");
		See("Riverside gym waiver");
		See("Central gym waiver");
		Run("scroll", "type searchbar Central"); // the search comes while the list loads more
		Assert.True(SpinWait.SpinUntil(() => !Phone.Screen().Contains("Riverside gym waiver"), 5000), Phone.Screen());
		Run("wait 1500");
		NotSee("Riverside gym waiver");
		See("Central gym waiver");
		Run("tap 4"); // the one item left ([1] is the page's own grid, which closes it)
		string opened = null;
		Assert.True(SpinWait.SpinUntil(() => (opened = Phone.Outside.LastOrDefault(o => o.StartsWith("opened file: "))) != null, 20000), Phone.Screen());
		var file = opened["opened file: ".Length..];
		Assert.Equal(Back.Get("waiver/file/waivers-elrotor/" + Path.GetFileName(file)), File.ReadAllText(file));
		Assert.Contains("Signature: Alex Member", File.ReadAllText(file));
	}
}
