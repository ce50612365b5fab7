/*
 * Declares a checkout business type that adds no members of its own.
 */
namespace BaseXamarinApp.Business
{
    public class CheckoutBusiness : ICheckoutBusiness
    {
    }
}
