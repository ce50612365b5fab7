namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The business's address. The contact and hours page keeps a field of this type but reads
    /// nothing from it.
    /// </summary>
    public class ServiceProviderAddressModel
    {
    }
}
