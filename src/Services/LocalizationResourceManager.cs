using ElroTor.Resources.Language;

namespace ElroTor.Services;

public class LocalizationResourceManager
{
    public static LocalizationResourceManager Instance { get; } = new();

    /// <summary>
    /// The text for the key in Language.Culture (set at start-up), falling back to the neutral
    /// English texts; an unknown key gives the key itself.
    /// </summary>
    public object this[string key] => Language.ResourceManager.GetString(key, Language.Culture) ?? key;
}
