// The stand-in phone: starts the app as an Android phone's platform code would, runs its main
// thread, and does what a user does (tap, type, pick, select, back, answer) through typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BaseXamarinApp;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class PhoneHost
    {
        readonly string _dataFolder;
        readonly string _appUrl;
        readonly MainThread _mainThread = new MainThread();
        readonly PhoneClock _clock;
        readonly List<Page> _visible = new List<Page>();
        readonly PropertiesStore _propertiesStore;

        public PhoneHost(string dataFolder, string appUrl = null)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(_dataFolder);
            _appUrl = appUrl;
            _clock = new PhoneClock(_mainThread);
            _propertiesStore = new PropertiesStore(_dataFolder);
        }

        public Application App { get; private set; }

        /// <summary>
        /// The alert, action sheet or prompt the app is showing, if any.
        /// </summary>
        public object Dialog { get; private set; }

        public DateTime Now => _clock.Now;

        /// <summary>
        /// When the user last did something, for the app's idle check.
        /// </summary>
        public DateTime LastInteraction { get; set; }

        public string DataFolder => _dataFolder;

        SynchronizationContext _callerContext;

        public string Start()
        {
            _callerContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_mainThread);
            MainThread.Owner.Value = _mainThread;
            _mainThread.AfterWork = NotePopups;
            Device.PlatformServices = new PlatformServices(_mainThread, _clock, _dataFolder);
            // Animations tick on this phone's main thread, not on that of a phone started before.
            typeof(Ticker).GetProperty(nameof(Ticker.Default)).GetSetMethod(true).Invoke(null, new object[] { new PhoneTicker(_mainThread) });
            // Animations tick on this phone's main thread, not on one an earlier run left.
            Ticker.SetDefault(new PhoneTicker(_mainThread));
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(Array.Empty<string>());
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Assembly.Load("Xamarin.Forms.Xaml");
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<IDeserializer>(_propertiesStore);
            PhoneServices.Register(this);
            SubscribeDialogs();
            StorePlatformValues();
            LastInteraction = _clock.Now;

            App = new App();
            App.SendStart();
            return Settle();
        }

        /// <summary>
        /// What an Android phone's platform code stores for the app before it starts: its device id,
        /// and on a first start the portal address the phone was given.
        /// </summary>
        void StorePlatformValues()
        {
            var properties = _propertiesStore.DeserializePropertiesAsync().Result ?? new Dictionary<string, object>();
            if (!properties.ContainsKey("androidID"))
                properties["androidID"] = Guid.NewGuid().ToString("N").Substring(0, 16);
            if (_appUrl != null && !properties.ContainsKey("appurl"))
                properties["appurl"] = _appUrl;
            _propertiesStore.SerializePropertiesAsync(properties).Wait();
        }

        void SubscribeDialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Dialog = args);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Dialog = args);
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => Dialog = args);
        }

        public void Stop()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync().Wait();
            SynchronizationContext.SetSynchronizationContext(_callerContext);
        }

        public const string Help =
@"tap WHAT            tap a button, a label, an image, a switch or check box (by its text or name)
tap WHAT#N          tap the N-th WHAT on screen (tap Remove#2)
tap WHAT in ROW     tap WHAT on the list row that shows ROW
doubletap WHAT      tap it twice quickly
type NAME TEXT      type TEXT into the entry NAME (its name or placeholder)
pick NAME ITEM      choose ITEM in the picker NAME (a date picker or calendar takes yyyy-MM-dd)
select TEXT         tap the list row that shows TEXT
back                press the phone's back button
answer BUTTON       answer the alert or action sheet (a prompt: answer OK TEXT)
sleep / resume      send the app to the background / bring it back
wait MINUTES        let the phone's clock run on (its timers run)
show                show the screen again
quit                stop the phone";

        /// <summary>
        /// Runs one command line and answers the screen after it.
        /// </summary>
        public string Execute(string line)
        {
            line = line.Trim();
            _popupsAtStart = PopupNavigation.Instance.PopupStack.ToList();
            _popupsSeen.Clear();
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string error = null;
            try
            {
                switch (command)
                {
                    case "": case "show": break;
                    case "help": return Help;
                    case "tap": Touch(); error = Controls.Tap(Roots(), rest); if (error != null && OpenMenu(rest)) error = null; break;
                    case "doubletap": Touch(); error = Controls.Tap(Roots(), rest, 2); break;
                    case "type": Touch(); error = Controls.Type(Roots(), rest); break;
                    case "pick": Touch(); error = Controls.Pick(Roots(), rest); break;
                    case "select": Touch(); error = Controls.Select(Roots(), rest); break;
                    case "back": Touch(); Back(); break;
                    case "answer": Touch(); error = Answer(rest); break;
                    case "sleep": App.SendSleep(); break;
                    case "resume": App.SendResume(); break;
                    case "wait":
                        var by = TimeSpan.FromMinutes(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                        _clock.Advance(by, () => Settle());
                        // The app's own delays (a message that closes itself after 4 s) run in real
                        // time: they are let run out too, for 5 s at most.
                        _mainThread.RunUntilIdle(() => Dialog != null, 0, (int)Math.Min(by.TotalMilliseconds, 5000));
                        break;
                    default: error = "unknown command: " + command + " (help lists them)"; break;
                }
            }
            catch (Exception ex)
            {
                _mainThread.Crashes.Add(ex);
            }
            var screen = Settle();
            return error == null ? screen : screen + "\n?? " + error;
        }

        void Touch() => LastInteraction = _clock.Now;

        /// <summary>
        /// The drawer button that an Android phone shows for a flyout page.
        /// </summary>
        bool OpenMenu(string what)
        {
            var flyout = VisiblePages().OfType<FlyoutPage>().FirstOrDefault();
            if (what != "menu" || flyout == null || flyout.IsPresented || !Screen.CanOpenMenu(flyout))
                return false;
            flyout.IsPresented = true;
            return true;
        }

        void Back()
        {
            var drawer = VisiblePages().OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (drawer != null && PopupNavigation.Instance.PopupStack.Count == 0)
            {
                drawer.IsPresented = false;
                return;
            }
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            var modal = App.NavigationProxy.ModalStack.LastOrDefault();
            (modal ?? App.MainPage).SendBackButtonPressed();
        }

        string Answer(string rest)
        {
            switch (Dialog)
            {
                case AlertArguments alert:
                    if (alert.Cancel != null && string.Equals(rest, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                        alert.SetResult(false);
                    else if (alert.Accept != null && string.Equals(rest, alert.Accept, StringComparison.OrdinalIgnoreCase))
                        alert.SetResult(true);
                    else
                        return "the alert has no button " + rest;
                    break;
                case ActionSheetArguments sheet:
                    var choice = new[] { sheet.Cancel, sheet.Destruction }.Concat(sheet.Buttons ?? new string[0])
                        .FirstOrDefault(b => b != null && string.Equals(b, rest, StringComparison.OrdinalIgnoreCase));
                    if (choice == null)
                        return "the action sheet has no button " + rest;
                    sheet.SetResult(choice);
                    break;
                case PromptArguments prompt:
                    var words = rest.Split(new[] { ' ' }, 2);
                    if (string.Equals(words[0], prompt.Cancel, StringComparison.OrdinalIgnoreCase))
                        prompt.SetResult(null);
                    else
                        prompt.SetResult(words.Length > 1 ? words[1] : "");
                    break;
                default:
                    return "no alert is showing";
            }
            Dialog = null;
            return null;
        }

        /// <summary>
        /// Runs the main thread until the app is idle, sends appearing and disappearing as the
        /// pages on screen change, and answers the screen.
        /// </summary>
        public string Settle()
        {
            // Handlers that were still waiting (a popup's timer) at the end of a round are not waited
            // for again in the next one: real time would pass, and their timers run out.
            for (int round = 0, waiting = 0; round < 10; round++)
            {
                _mainThread.RunUntilIdle(() => Dialog != null, waiting);
                waiting = _mainThread.Operations;
                if (!UpdateVisiblePages() && !Renderers.Run(VisiblePages().Cast<Element>().Concat(PopupNavigation.Instance.PopupStack)))
                    break;
            }
            NotePopups();
            var closed = _popupsSeen.Where(p => !PopupNavigation.Instance.PopupStack.Contains(p) && !_popupsAtStart.Contains(p)).ToList();
            return Screen.Render(this, VisiblePages(), PopupNavigation.Instance.PopupStack, Dialog, TakeCrashes(), closed) + TakeOpened();
        }

        List<PopupPage> _popupsAtStart = new List<PopupPage>();
        readonly List<PopupPage> _popupsSeen = new List<PopupPage>();

        /// <summary>
        /// Notes each popup that shows while a command runs, so that one which closes itself
        /// before the app is idle (a message shown for a few seconds) is still on the screen.
        /// </summary>
        void NotePopups()
        {
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                if (!_popupsSeen.Contains(popup))
                    _popupsSeen.Add(popup);
        }

        int _opened = Xamarin.Essentials.Launcher.Opened.Count;
        int _shared = Xamarin.Essentials.Share.Requests.Count;

        /// <summary>
        /// The addresses the app handed to the phone (dialer, mail, maps, browser) and the files it
        /// offered to share since the last screen.
        /// </summary>
        string TakeOpened()
        {
            var opened = Xamarin.Essentials.Launcher.Opened;
            var shared = Xamarin.Essentials.Share.Requests;
            var text = string.Concat(opened.Skip(_opened).Select(uri => "\n!! opened " + uri))
                + string.Concat(shared.Skip(_shared).Select(r => "\n!! share " + r.Title + ": " + System.IO.Path.GetFileName(r.File?.FullPath)));
            _opened = opened.Count;
            _shared = shared.Count;
            return text;
        }

        List<Exception> TakeCrashes()
        {
            var crashes = _mainThread.Crashes.ToList();
            _mainThread.Crashes.Clear();
            return crashes;
        }

        /// <summary>
        /// The pages on screen, outermost first: the top modal page, else the main page, and down
        /// through flyout, navigation and tabbed pages.
        /// </summary>
        List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            var page = App?.NavigationProxy.ModalStack.LastOrDefault() ?? App?.MainPage;
            Collect(page, pages);
            return pages;
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            switch (page)
            {
                case FlyoutPage flyout:
                    if (flyout.IsPresented)
                        Collect(flyout.Flyout, pages);
                    Collect(flyout.Detail, pages);
                    break;
                case NavigationPage navigation:
                    Collect(navigation.CurrentPage, pages);
                    break;
                case TabbedPage tabbed:
                    Collect(tabbed.CurrentPage, pages);
                    break;
            }
        }

        bool UpdateVisiblePages()
        {
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                popup.IsPlatformEnabled = true;
            var now = VisiblePages();
            var gone = _visible.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !_visible.Contains(p)).ToList();
            if (gone.Count == 0 && come.Count == 0)
                return false;
            _visible.Clear();
            _visible.AddRange(now);
            foreach (var page in gone)
                Run(page.SendDisappearing);
            foreach (var page in come)
            {
                page.IsPlatformEnabled = true;
                Run(page.SendAppearing);
            }
            return true;
        }

        /// <summary>
        /// What the app throws while a page appears is shown as its crash, as a phone would.
        /// </summary>
        void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                _mainThread.Crashes.Add(ex);
            }
        }

        IEnumerable<Element> Roots()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
                return new Element[] { popups[popups.Count - 1] };
            var pages = VisiblePages().Where(p => p is ContentPage).Reverse().ToList();
            var drawer = VisiblePages().OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (drawer != null)
                pages = pages.OrderBy(p => p == drawer.Flyout ? 0 : 1).ToList();
            var titleViews = pages.Select(NavigationPage.GetTitleView).Where(v => v != null);
            return pages.Cast<Element>().Concat(titleViews);
        }
    }
}
