// Part of the stand-in portal (stubs/Server); a record of data.json: an announcement to a customer, shown at /notifications/{Id}.
namespace StandInPortal.Data;

/// <summary>
/// An announcement to a customer, shown at /notifications/{Id}.
/// </summary>
public class Notification
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Body { get; set; }
    /// <summary>
    /// "yyyy-MM-dd HH:mm" or "today-N HH:mm".
    /// </summary>
    public string Date { get; set; }
    public bool IsNew { get; set; }
    /// <summary>
    /// The module its page offers to open, e.g. "appointment"; empty for none.
    /// </summary>
    public string Action { get; set; }
}
