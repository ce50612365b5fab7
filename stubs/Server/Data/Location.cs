// Part of the stand-in portal (stubs/Server); a record of data.json: a location of the business with its opening hours.
namespace StandInPortal.Data;

/// <summary>
/// A location of the business with its opening hours.
/// </summary>
public class Location
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Street { get; set; }
    public string City { get; set; }
    public string StateName { get; set; }
    public string StateCode { get; set; }
    public string Zip { get; set; }
    public string Phone { get; set; }
    public string Extension { get; set; }
    public string Email { get; set; }
    public string TimeZoneId { get; set; }
    /// <summary>
    /// Opening hours by weekday ("Mon" .. "Sun") as "09:00-18:00"; a missing day is closed.
    /// </summary>
    public Dictionary<string, string> Hours { get; set; } = new();
}
