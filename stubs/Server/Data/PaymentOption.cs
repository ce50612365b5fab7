// Part of the stand-in portal (stubs/Server); a record of data.json: a way to pay for a class, a membership or a package.
namespace StandInPortal.Data;

/// <summary>
/// A way to pay for a class, a membership or a package.
/// </summary>
public class PaymentOption
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Plan { get; set; }
    public string PaymentType { get; set; }
    public double Amount { get; set; }
    public double RegistrationFee { get; set; }
    public bool Installment { get; set; }
    public double InstallmentAmount { get; set; }
    public int NoOfInstallments { get; set; }
    /// <summary>
    /// Billed again every period.
    /// </summary>
    public bool Recurring { get; set; }
}
