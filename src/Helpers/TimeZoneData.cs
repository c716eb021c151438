/*
 * Holds one time zone's display name with its Android and iOS identifiers.
 */
namespace ElroTor.Helpers;
public class TimeZoneData
{
    public string DisplayName { get; set; }

    public string AndroidIdentifier { get; set; }

    public string iOSIdentifier { get; set; }
}
