using System;
using Xamarin.Forms;

namespace BaseXamarinApp.Custom
{
    /// <summary>
    /// A WebView whose page can call back into the app: the platform side runs the registered
    /// action with the data the page's script sends.
    /// </summary>
    public class HybridWebView : WebView
    {
        private Action<string> _action;

        /// <summary>
        /// Replaces any action registered before.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            _action = callback;
        }

        /// <summary>
        /// Called by the platform side when the page's script sends data; does nothing when no
        /// action is registered.
        /// </summary>
        public void InvokeAction(string data)
        {
            _action?.Invoke(data);
        }
    }
}
