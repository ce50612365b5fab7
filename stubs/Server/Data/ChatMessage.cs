// Part of the stand-in portal (stubs/Server); a record of data.json: a chat message between a customer and a staff member.
namespace StandInPortal.Data;

/// <summary>
/// A chat message between a customer and a staff member.
/// </summary>
public class ChatMessage
{
    public int Id { get; set; }
    /// <summary>
    /// A customer's login id is their customer id.
    /// </summary>
    public int SenderLoginId { get; set; }
    public int ReceiverLoginId { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Base64 of an attached image, served at /chat-images/{Id}.
    /// </summary>
    public string Image { get; set; }
    /// <summary>
    /// "yyyy-MM-dd HH:mm" or "today-N HH:mm".
    /// </summary>
    public string SentAt { get; set; }
    public bool Read { get; set; }
}
