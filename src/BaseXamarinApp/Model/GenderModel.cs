namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A gender picker entry. The pages send Name, not Id, as the customer's gender.
    /// </summary>
    public class GenderModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
