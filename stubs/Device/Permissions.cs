// Stands in for the phone (an Android device and its host): Android's runtime permissions. MAUI's Permissions have no
// implementation on plain net10.0 and no seam, so the phone patches BasePlatformPermission (Lib.Harmony) to answer as
// Android does: the user is asked on the screen, and the answers are kept in the data folder.
using System.Text.RegularExpressions;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;

namespace ElroTor.Device;

public sealed partial class Phone
{
	// Harmony patches once a process, with static methods; they answer for the phone made last.
	static Phone current;
	static readonly Lazy<Harmony> patched = new(() =>
	{
		var harmony = new Harmony("ElroTor.Device");
		var type = typeof(Permissions.BasePlatformPermission);
		harmony.Patch(type.GetMethod("RequestAsync"), new HarmonyMethod(typeof(Phone), nameof(OnRequest)));
		harmony.Patch(type.GetMethod("CheckStatusAsync"), new HarmonyMethod(typeof(Phone), nameof(OnCheck)));
		return harmony;
	});

	void InstallPermissions() { _ = patched.Value; current = this; }

	// Android asks once a permission group: CalendarRead and CalendarWrite are "calendar".
	static string Group(object permission) => Regex.Replace(permission.GetType().Name, "(Read|Write)$", "").ToLowerInvariant();
	static bool OnCheck(object __instance, ref Task<PermissionStatus> __result) { __result = Task.FromResult(current.Answers(Group(__instance)).LastOrDefault(PermissionStatus.Denied)); return false; }
	static bool OnRequest(object __instance, ref Task<PermissionStatus> __result) { __result = current.Request(Group(__instance)); return false; }

	// The user's answers, one a line ("calendar Granted"), as the phone keeps them for the app.
	string PermissionsFile => Path.Combine(DataFolder, "permissions.txt");
	List<PermissionStatus> Answers(string group) => (System.IO.File.Exists(PermissionsFile) ? System.IO.File.ReadAllLines(PermissionsFile) : [])
		.Select(l => l.Split(' ')).Where(l => l[0] == group).Select(l => Enum.Parse<PermissionStatus>(l[1])).ToList();

	Task<PermissionStatus> Request(string group)
	{
		// As since Android 11: once allowed, or refused twice, the user is not asked again.
		var answers = Answers(group);
		if (answers.LastOrDefault() == PermissionStatus.Granted || answers.Count >= 2) return Task.FromResult(answers.Last());
		var done = new TaskCompletionSource<PermissionStatus>();
		Show(new Alert { Title = $"Allow {AppInfo.Name} to access your {group}?", Buttons = new[] { "Allow", "Don't allow" }, Answer = i =>
		{
			var answer = i == 0 ? PermissionStatus.Granted : PermissionStatus.Denied;
			// Dismissed with back, the request is refused but not answered.
			if (i >= 0) System.IO.File.AppendAllText(PermissionsFile, $"{group} {answer}\n");
			done.TrySetResult(answer);
		} });
		return done.Task;
	}
}
