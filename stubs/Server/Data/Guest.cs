// Part of the stand-in portal (stubs/Server); a record of data.json: a guest a customer brought along on a booking.
namespace StandInPortal.Data;

/// <summary>
/// A guest a customer brought along on a booking.
/// </summary>
public class Guest
{
    public int Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Dob { get; set; }
}
