using Xamarin.Forms;

namespace BaseXamarinApp.Views.Class
{
    /// <summary>
    /// One agreement of the class's agreement list, shown by its name.
    /// </summary>
    public class ClassAgreementListItemPage : ContentPage
    {
        public ClassAgreementListItemPage(string name)
        {
            Title = name;
            Content = new Label { Text = name, Margin = new Thickness(10) };
        }
    }
}
