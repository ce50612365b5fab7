namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A pending form of the customer. The pending forms page only declares a list of these; the
    /// rows it shows are PendingAgreementFormsModel.
    /// </summary>
    public class CustomerPendingFormsModel
    {
    }
}
