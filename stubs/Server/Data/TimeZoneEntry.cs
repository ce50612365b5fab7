// Part of the stand-in portal (stubs/Server); a record of data.json: a time zone of the slot pages' picker.
namespace StandInPortal.Data;

/// <summary>
/// A time zone of the slot pages' picker.
/// </summary>
public class TimeZoneEntry
{
    public string Id { get; set; }
    public string TimeZone { get; set; }
    /// <summary>
    /// Offset as "+H:M" / "-H:M".
    /// </summary>
    public string GmtTime { get; set; }
    public string DayLightSaving { get; set; }
}
