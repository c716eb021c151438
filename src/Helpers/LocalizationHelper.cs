/*
 * Fetches localized text by key from the shared resource manager instance.
 */
using System;
using ElroTor.Services;

namespace ElroTor.Helpers;
internal static class LocalizationHelper
{
    public static LocalizationResourceManager LocalizationResourceManager => LocalizationResourceManager.Instance;

    public static string GetText(string value)
    {
        // With no format arguments, doubled braces collapse and placeholders throw
        // FormatException.
        return string.Format(LocalizationResourceManager[value].ToString(), Array.Empty<object>());
    }
}
