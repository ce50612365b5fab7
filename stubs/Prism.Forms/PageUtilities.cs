// Stand-in for the Prism.Forms package, which NuGet does not serve here: finds the page on screen.
using System.Linq;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        // The topmost modal page, if any, else the main page; then down through the detail of a
        // flyout (master-detail) page and the current page of a navigation or tabbed page.
        public static Page GetCurrentPage(Page mainPage)
        {
            Page page = mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            while (true)
            {
                Page inner;
                if (page is FlyoutPage flyoutPage)
                {
                    inner = flyoutPage.Detail;
                }
                else if (page is IPageContainer<Page> container)
                {
                    inner = container.CurrentPage;
                }
                else
                {
                    inner = null;
                }

                if (inner == null)
                {
                    return page;
                }

                page = inner;
            }
        }
    }
}
