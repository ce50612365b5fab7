// Part of the stand-in portal (stubs/Server); a record of data.json: a time a staff member is not available.
namespace StandInPortal.Data;

/// <summary>
/// A time a staff member is not available.
/// </summary>
public class TimeOff
{
    /// <summary>
    /// "yyyy-MM-dd" or "today+N".
    /// </summary>
    public string Date { get; set; }
    /// <summary>
    /// "HH:mm"; empty means the whole day.
    /// </summary>
    public string From { get; set; }
    public string To { get; set; }
}
