/*
 * Partial cart page that sets its title from a shared constant when built, and re-applies
 * upper-cased texts to its header and button each time it appears.
 */
using System;

using BaseXamarinApp.Common;

using BaseXamarinApp.Model;
using BaseXamarinApp.Business;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CartPage 
	{
		public CartPage()
		{
			// Builds the XAML-declared elements, including the header and button that
			// SetPageLocalization later writes to.
			InitializeComponent();
			Title = Helpers.Variables.Constant.CartTitle;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			SetPageLocalization();

		}

		void SetPageLocalization()
		{
			TitlePage.Text = _("YourOrder").ToUpper();

			ConfirmAddressBtn.Text = _("GoCart").ToUpper();

		}
	}
}
