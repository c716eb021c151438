using CommunityToolkit.Maui.Core;

namespace ElroTor.Services;

public static class SetStatusBarStyle
{
    /// <summary>
    /// Colours the system status bar and sets whether its icons are light or dark. Only Android
    /// has a status bar to set.
    /// </summary>
    public static void Set(Color statusBarColor, StatusBarStyle style)
    {
#if ANDROID
        CommunityToolkit.Maui.Core.Platform.StatusBar.SetColor(statusBarColor);
        CommunityToolkit.Maui.Core.Platform.StatusBar.SetStyle(style);
#endif
    }
}
