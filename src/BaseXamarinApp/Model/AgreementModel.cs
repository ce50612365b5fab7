/*
 * A plain data holder with one settable text, Name.
 */
namespace BaseXamarinApp.Model
{
    public class AgreementModel
    {
        public string Name { get; set; }
    }
}
