// Part of the stand-in portal (stubs/Server); a record of data.json: one session of a class.
namespace StandInPortal.Data;

/// <summary>
/// One session of a class.
/// </summary>
public class ClassSession
{
    public int Id { get; set; }
    public string Date { get; set; }
    /// <summary>
    /// "HH:mm".
    /// </summary>
    public string Time { get; set; }
    /// <summary>
    /// Minutes.
    /// </summary>
    public int Duration { get; set; }
}
