// Part of the stand-in portal (stubs/Server); a record of data.json: an e-mail or text message sent to a customer.
namespace StandInPortal.Data;

/// <summary>
/// An e-mail or text message sent to a customer.
/// </summary>
public class EmailLogEntry
{
    public int Id { get; set; }
    /// <summary>
    /// "Email" or "Text".
    /// </summary>
    public string Type { get; set; }
    public string Subject { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public string Date { get; set; }
    public string Status { get; set; }
    /// <summary>
    /// HTML.
    /// </summary>
    public string Content { get; set; }
}
