namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Where the business's cancellation and shipping policies are; the cart opens them in a web
    /// view.
    /// </summary>
    public class CancellationAndShippingPolicyModel
    {
        public string CancelTextUrl { get; set; }
        public string ShippingPolicyTextUrl { get; set; }
    }
}
