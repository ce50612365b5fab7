namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A year picker entry of the account summary; Name is the year, e.g. "2021". It derives from
    /// GenderModel because the picker's handler casts the selected item to GenderModel to read
    /// Name.
    /// </summary>
    public class AccountSummaryYearModel : GenderModel
    {
    }
}
