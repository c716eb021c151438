namespace ElroTor.Services;

public static class Resources
{
    /// <summary>
    /// A value from the application's resources, merged dictionaries included (Colors.xaml, whose
    /// colours App.SetColors replaces per gym). Gives default when there is no such key.
    /// </summary>
    public static T Get<T>(string key) =>
        Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is T result
            ? result
            : default;
}
