// Part of the stand-in portal (stubs/Server); a record of data.json: a line of a customer's cart: the app's CartModel with the portal's own values filled in.
using Newtonsoft.Json.Linq;

namespace StandInPortal.Data;

/// <summary>
/// A line of a customer's cart: the app's CartModel with the portal's own values filled in.
/// </summary>
public class CartLine
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    /// <summary>
    /// The CartModel as the app sent it, with Id, prices and flags set by the portal.
    /// </summary>
    public JObject Model { get; set; } = new();
    public string AddedAt { get; set; }
}
