// Part of the stand-in portal (stubs/Server); a record of data.json: a provider: a staff member who performs services and classes and may chat.
namespace StandInPortal.Data;

/// <summary>
/// A provider: a staff member who performs services and classes and may chat.
/// </summary>
public class Staff
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Image { get; set; }
    public string Gender { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// The staff member's login id, the chat's sender/receiver id.
    /// </summary>
    public int LoginId { get; set; }
    public bool ChatEnabled { get; set; }
    public bool Online { get; set; }
    public List<int> LocationIds { get; set; } = new();
    /// <summary>
    /// Working hours by weekday as "09:00-17:00".
    /// </summary>
    public Dictionary<string, string> Hours { get; set; } = new();
    public List<TimeOff> TimeOff { get; set; } = new();
}
