namespace ElroTor.Services;

public static class NavigationService
{
    public const string Back = "..";

    /// <summary>
    /// Shell navigation to a registered route (or Back); the parameters reach the target's
    /// QueryProperty attributes.
    /// </summary>
    public static Task NavigateTo(string route, IDictionary<string, object> parameters = null) =>
        Shell.Current.GoToAsync(route, Statics.AnimationEnable, parameters ?? new Dictionary<string, object>());
}
