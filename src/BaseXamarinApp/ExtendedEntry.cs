/*
 * An Entry exposing a backspace event, which OnBackspacePressed raises for subscribers.
 */
using System;
using Xamarin.Forms;

namespace BaseXamarinApp
{
    public class ExtendedEntry : Entry
    {
        public delegate void BackspaceEventHandler(object sender, EventArgs e);

        public event BackspaceEventHandler OnBackspace;

        public ExtendedEntry()
        {
        }

        public void OnBackspacePressed()
        {
            // Does nothing without subscribers; handlers get null sender and args.
            if (this.OnBackspace != null)
                OnBackspace(null, null);
        }
    }
}
