// The stand-in phone's Xamarin.Forms platform services: an Android phone with no renderer.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainThread _mainThread;
        readonly PhoneClock _clock;
        readonly string _dataFolder;

        public PlatformServices(MainThread mainThread, PhoneClock clock, string dataFolder)
        {
            _mainThread = mainThread;
            _clock = clock;
            _dataFolder = dataFolder;
        }

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here, whereas Xamarin.Forms on Android follows the system's
        /// light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            var owner = MainThread.Owner.Value;
            if (owner == null || owner == _mainThread)
                _mainThread.Post(_ => action(), null);
        }

        public Ticker CreateTicker() => new PhoneTicker(_mainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var hash = new StringBuilder();
                foreach (var b in bytes)
                    hash.Append(b.ToString("x2"));
                return hash.ToString();
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Android's sizes in dp.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        /// <summary>
        /// Every view measures as zero by zero here, whereas on a phone the view's native renderer
        /// measures it.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(0, 0));

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            => await http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage(_dataFolder);

        /// <summary>
        /// There is no browser or dialer: the address is noted as opened, as Launcher does.
        /// </summary>
        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Launcher.Opened.Add(uri.ToString());

        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _clock.StartTimer(interval, callback);
    }
}
