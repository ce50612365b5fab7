/*
 * Adds a field to the partial page class that holds the page's item view model.
 */
using BaseXamarinApp.Business;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    public partial class MembershipItemPage : ContentPage
    {
        /// <summary>
        /// The field is readonly, so only a constructor of this page can assign it.
        /// </summary>
        private readonly MembershipItemViewModel _viewModel;
    }
}
