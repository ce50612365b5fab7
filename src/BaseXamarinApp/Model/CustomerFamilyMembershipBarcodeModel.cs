/*
 * Pairs a Name with a BarcodeUrl string; no other data is held.
 */
namespace BaseXamarinApp.Model
{
    public class CustomerFamilyMembershipBarcodeModel
    {
        public string Name { get; set; }
        public string BarcodeUrl { get; set; }
    }
}
