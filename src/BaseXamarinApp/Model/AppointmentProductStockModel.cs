namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One quantity a product add-on option can be bought in.
    /// </summary>
    public class AppointmentProductStockModel
    {
        public int isStock { get; set; }
    }
}
