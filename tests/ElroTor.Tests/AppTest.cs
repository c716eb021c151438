using System.Text.RegularExpressions;
using ElroTor.Device;

namespace ElroTor.Tests;

[CollectionDefinition("app", DisableParallelization = true)]
public class AppCollection : ICollectionFixture<BackEnd> { }

/// <summary>
/// A test drives the app on the device stand-in against a freshly reset back end, as a user does.
/// MAUI's state is global, so every test runs in the one collection.
/// </summary>
[Collection("app")]
public abstract class AppTest : IDisposable
{
	protected readonly BackEnd Back;
	readonly string _data = Path.Combine(Path.GetTempPath(), "elrotor-tests", Guid.NewGuid().ToString("N"));
	protected Phone Phone { get; private set; }

	protected AppTest(BackEnd back)
	{
		Back = back;
		back.Reset();
		Environment.SetEnvironmentVariable("ELROTOR_API", back.Api);
	}

	/// <summary>Starts the app (again), keeping the phone's data folder; the phone first runs the given commands.</summary>
	protected Phone Start(params string[] first)
	{
		Phone?.Dispose();
		Phone = new Phone(_data);
		Run(first);
		return Phone.Start();
	}

	protected void LogIn(string email = "member@example.com", string password = "Member123!")
	{
		Start();
		See("Log in");
		Run("tap Log in");
		See("Username");
		Run($"type Username {email}", $"type Password {password}", "tap Login");
	}

	protected void LoggedIn()
	{
		LogIn();
		See("Manage");
	}

	protected void Run(params string[] lines)
	{
		foreach (var line in lines)
			Phone.Run(line);
	}

	protected void See(string text, int ms = 15000)
	{
		if (!Phone.WaitFor(text, ms))
			Assert.Fail($"'{text}' is not on the screen:\n{Phone.Screen()}");
	}

	// The screen on one line as a user reads it: no element numbers, no names of elements without text of their own.
	protected string Flat() => Regex.Replace(Regex.Replace(Phone.Screen(), @"\[\d+\]( (item|[A-Z][a-z]+[A-Z]\w*|Grid|Border)( \([^)]*\))?(?=\r?\n))?", " "), @"\s+", " ");

	protected void SeeFlat(string text)
	{
		var until = DateTime.Now.AddSeconds(15);
		while (!Flat().Contains(text) && DateTime.Now < until) Thread.Sleep(100);
		Assert.True(Flat().Contains(text), $"{text}\n is not in:\n{Flat()}");
	}

	protected void NotSee(string text) =>
		Assert.DoesNotContain(text, Phone.Screen(), StringComparison.OrdinalIgnoreCase);

	public void Dispose()
	{
		Phone?.Dispose();
		Assert.Empty(Phone?.Errors ?? new List<string>());
	}
}
