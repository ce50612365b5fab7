// Part of the stand-in portal (stubs/Server); a record of data.json: a saved payment card (only its last digits are kept).
namespace StandInPortal.Data;

/// <summary>
/// A saved payment card (only its last digits are kept).
/// </summary>
public class Card
{
    public int Id { get; set; }
    public string HolderName { get; set; }
    public string Last4 { get; set; }
    public string Type { get; set; }
    public string ExpiryMonth { get; set; }
    public string ExpiryYear { get; set; }
    public bool IsDefault { get; set; }
}
