/*
 * Supplies the page's parameterless constructor, which builds the controls from its linked XAML
 * file.
 */
using BaseXamarinApp.Model;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Product
{
	[Xamarin.Forms.Xaml.XamlFilePath("Views\\Product\\ProductListPage.xaml")]
	public partial class ProductListPage : global::Xamarin.Forms.ContentPage
	{		
		public ProductListPage()
		{
			// Named XAML elements stay null until this call loads the markup.
			InitializeComponent();
		}
	}
}
