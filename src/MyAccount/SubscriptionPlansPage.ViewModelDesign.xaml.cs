/*
 * Code-behind for a subscription plans page that fills its list from the view model and copies the
 * search bar's text into that view model's SearchText as the user types or presses search.
 */
using BaseXamarinApp.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SubscriptionPlansPage : ContentPage
	{
		public SubscriptionPlansPage()
		{
			InitializeComponent();
            // This runs after InitializeComponent so any binding context the markup sets is seen;
            // otherwise the list's ItemsSource stays unset.
            var localViewModel = BindingContext as SubscriptionPlansViewModel;
            if(localViewModel!=null)
			SubscriptionPlansList.ItemsSource=localViewModel.SubscriptionPlansList;
        }
        void SearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Each keystroke pushes the full current text, not just the change.
            BaseViewModel viewModel = BindingContext as BaseViewModel;
            if (viewModel != null)
                (viewModel as SubscriptionPlansViewModel).SearchText = searchBar.Text;
        }
        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // This repeats the keystroke update when search is pressed.
            BaseViewModel viewModel = BindingContext as BaseViewModel;
            if (viewModel != null)
                (viewModel as SubscriptionPlansViewModel).SearchText = searchBar.Text;
        }
    }
}
