// Stand-in for the Rg.Plugins.Popup package, which NuGet does not serve here: the popup stack.
// A pushed page is parented to the application (so bindings and resources resolve) and sent its
// appearing; a popped page is sent its disappearing and unparented. Animations are not played.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public sealed class PopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        private PopupNavigation()
        {
        }

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        // A copy, bottom first, so a reader can hold it while popups come and go.
        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_popupStack)
                {
                    return _popupStack.ToArray();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                return Task.FromException(new ArgumentNullException(nameof(page)));
            }

            lock (_popupStack)
            {
                if (_popupStack.Contains(page))
                {
                    return Task.FromException(new InvalidOperationException("The popup page is already on the popup stack."));
                }

                _popupStack.Add(page);
            }

            page.Parent = Application.Current;
            ((IPageController)page).SendAppearing();
            return Task.CompletedTask;
        }

        // Popping an empty stack does nothing: the app pops from timers and from handlers that
        // may run after the popup has already closed.
        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_popupStack)
            {
                if (_popupStack.Count == 0)
                {
                    return Task.CompletedTask;
                }

                page = _popupStack[_popupStack.Count - 1];
            }

            return RemovePageAsync(page, animate);
        }

        // Removes the given popup wherever it stands on the stack; one no longer there is left alone.
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_popupStack)
            {
                if (!_popupStack.Remove(page))
                {
                    return Task.CompletedTask;
                }
            }

            ((IPageController)page).SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
