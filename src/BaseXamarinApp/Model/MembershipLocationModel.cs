namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A location where a membership can be bought.
    /// </summary>
    public class MembershipLocationModel
    {
        public string LocationName { get; set; }
        public bool IsSelected { get; set; }
    }
}
