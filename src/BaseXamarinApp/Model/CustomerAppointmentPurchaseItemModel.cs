namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the answer of GetCustomerAppointmentPurchaseHistory. No page calls it, so no
    /// member is read.
    /// </summary>
    public class CustomerAppointmentPurchaseItemModel
    {
    }
}
