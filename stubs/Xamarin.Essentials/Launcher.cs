// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: the
// stand-in phone has no browser, dialer or maps app, so each address opened is kept in Opened, in
// order and as the app gave it, for the host to show.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(string uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            lock (Opened)
            {
                Opened.Add(uri);
            }
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            return OpenAsync(uri.OriginalString);
        }
    }
}
