/*
 * Builds the list-row template for place suggestions, titled by MainText with SecondaryText as
 * detail, and defines an id-and-name pair shown by its name.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.PlacesSearchBar;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductSaveAddress : ContentPage
    {
        private DataTemplate CreateResultsItemTemplate()
        {
            // The factory runs per row, so each item gets its own bound TextCell.
            return new DataTemplate(() =>
            {
                var cell = new TextCell();
                cell.SetBinding(TextCell.TextProperty, "MainText");
                cell.SetBinding(TextCell.DetailProperty, "SecondaryText");
                return cell;
            });
        }
    }

    public class locationClass
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Controls rendering this object as text show Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
