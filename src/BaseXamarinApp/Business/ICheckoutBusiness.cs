namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Handed to the confirm page, which calls nothing on it; the checkout itself goes through
    /// ICartBusiness.CartCheckout.
    /// </summary>
    public interface ICheckoutBusiness
    {
    }
}
