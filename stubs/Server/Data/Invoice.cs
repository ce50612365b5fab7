// Part of the stand-in portal (stubs/Server); a record of data.json: an invoice of a customer.
namespace StandInPortal.Data;

/// <summary>
/// An invoice of a customer.
/// </summary>
public class Invoice
{
    public int Id { get; set; }
    public string Number { get; set; }
    public string Date { get; set; }
    public double Amount { get; set; }
    public double PaidAmount { get; set; }
    /// <summary>
    /// In-store credit that paid part of the order, on top of Amount.
    /// </summary>
    public double InstoreCredit { get; set; }
    /// <summary>
    /// "Paid" or "Unpaid".
    /// </summary>
    public string Status { get; set; }
    /// <summary>
    /// What it is for, as one text.
    /// </summary>
    public string Items { get; set; }
}
