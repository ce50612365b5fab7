// What a phone's renderers do by themselves for the views on screen: an image opens its stream to
// show it, and a web view loads its page (raising Navigating and Navigated), shows it, follows its
// links and forms, and runs the page's calls into the app (invokeCSharpAction) on a HybridWebView.
// There is no network beyond this machine: only loopback addresses load, others fail as offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BaseXamarinApp.Custom;
using Xamarin.Forms;

namespace Phone
{
    static class Renderers
    {
        static readonly HttpClient http = new HttpClient();
        static readonly ConditionalWeakTable<ImageSource, object> shownImages = new ConditionalWeakTable<ImageSource, object>();
        static readonly ConditionalWeakTable<WebView, Browser> browsers = new ConditionalWeakTable<WebView, Browser>();

        /// <summary>
        /// Renders what changed on screen; answers whether anything was done (the app may have
        /// work queued by it).
        /// </summary>
        public static bool Run(IEnumerable<Element> roots)
        {
            var done = false;
            foreach (var element in roots.SelectMany(Tree.Descendants).ToList())
            {
                if (element is Image image && image.Source is StreamImageSource stream && !shownImages.TryGetValue(stream, out _))
                {
                    shownImages.Add(stream, null);
                    try
                    {
                        // The stream is only read to its end and thrown away, whereas Android's
                        // image renderer decodes it into a bitmap. Errors from opening or reading
                        // it are ignored.
                        using (var s = stream.Stream(CancellationToken.None).Result)
                            s?.CopyTo(Stream.Null);
                    }
                    catch (Exception) { }
                    done = true;
                }
                if (element is WebView web)
                    done |= browsers.GetValue(web, w => new Browser(w)).Load();
            }
            return done;
        }

        public static string Describe(WebView web)
        {
            if (!browsers.TryGetValue(web, out var browser) || browser.Page == null)
                return "(web page " + (web.Source is UrlWebViewSource url ? url.Url : "") + ")";
            return string.Join("\n  ", new[] { "(web page " + browser.Page.Url + ")" }.Concat(browser.Page.Lines()));
        }

        /// <summary>
        /// Taps a button, link or check box of a web page on screen; null when none is called what.
        /// </summary>
        public static string Tap(IEnumerable<Element> roots, string what)
        {
            foreach (var (browser, control) in Controls(roots, what, c => c.Kind != WebKind.Field))
            {
                browser.Tap(control);
                return null;
            }
            return "nothing on screen is called " + what;
        }

        public static string Type(IEnumerable<Element> roots, string name, string text)
        {
            foreach (var (browser, control) in Controls(roots, name, c => c.Kind == WebKind.Field))
            {
                control.Value = text;
                return null;
            }
            return "no entry is called " + name;
        }

        static IEnumerable<(Browser, WebControl)> Controls(IEnumerable<Element> roots, string what, Func<WebControl, bool> kind)
        {
            var all = roots.SelectMany(Tree.Descendants).OfType<WebView>()
                .Select(w => browsers.TryGetValue(w, out var b) ? b : null).Where(b => b?.Page != null)
                .SelectMany(b => b.Page.Controls.Where(kind).Select(c => (b, c))).ToList();
            Func<string, bool>[] tests =
            {
                s => s == what,
                s => string.Equals(s, what, StringComparison.OrdinalIgnoreCase),
                s => s.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0,
            };
            foreach (var test in tests)
                foreach (var found in all.Where(p => new[] { p.c.Text, p.c.Name }.Any(n => !string.IsNullOrEmpty(n) && test(n))))
                    return new[] { found };
            return Enumerable.Empty<(Browser, WebControl)>();
        }

        enum WebKind { Text, Break, Link, Button, Field, Check }

        class WebForm
        {
            public string Action;
            public string Method;
        }

        class WebControl
        {
            public WebKind Kind;
            public string Text;
            public string Name;
            public string Value;
            public string Href;
            public string AppAction;
            public bool Submits;
            public bool Hidden;
            public bool Checked;
            public WebForm Form;
        }

        class WebPage
        {
            public string Url;
            public string AppAction;
            public readonly List<WebControl> Items = new List<WebControl>();
            public IEnumerable<WebControl> Controls => Items.Where(i => i.Kind != WebKind.Text && i.Kind != WebKind.Break && !i.Hidden);

            public IEnumerable<string> Lines()
            {
                var text = new StringBuilder();
                foreach (var item in Items.Where(i => !i.Hidden))
                {
                    switch (item.Kind)
                    {
                        case WebKind.Text: text.Append(item.Text); break;
                        case WebKind.Break: text.Append('\n'); break;
                        case WebKind.Link:
                        case WebKind.Button: text.Append(" [" + item.Text + "] "); break;
                        case WebKind.Field: text.Append("\n" + item.Name + ": \u00ab" + item.Value + "\u00bb\n"); break;
                        case WebKind.Check: text.Append("[" + (item.Checked ? "x" : " ") + "] " + item.Name + " "); break;
                    }
                }
                return text.ToString().Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l.Length > 0);
            }
        }

        /// <summary>
        /// One web view's renderer: the source it has loaded, the page it shows and its history.
        /// </summary>
        class Browser
        {
            readonly WebView _web;
            readonly List<string> _history = new List<string>();
            int _index = -1;
            object _loadedSource;
            string _loadedKey;

            public WebPage Page;

            public Browser(WebView web)
            {
                _web = web;
                var controller = (IWebViewController)web;
                controller.GoBackRequested += (s, e) => { if (_index > 0) Open(_history[--_index], null, WebNavigationEvent.Back, false); };
                controller.GoForwardRequested += (s, e) => { if (_index < _history.Count - 1) Open(_history[++_index], null, WebNavigationEvent.Forward, false); };
                controller.ReloadRequested += (s, e) => { if (_index >= 0) Open(_history[_index], null, WebNavigationEvent.Refresh, false); };
            }

            /// <summary>
            /// Loads the web view's source when it is new.
            /// </summary>
            public bool Load()
            {
                var source = _web.Source;
                var key = (source as UrlWebViewSource)?.Url ?? (source as HtmlWebViewSource)?.Html;
                if (source == null || (ReferenceEquals(source, _loadedSource) && key == _loadedKey))
                    return false;
                _loadedSource = source;
                _loadedKey = key;
                if (source is HtmlWebViewSource html)
                {
                    Page = Parse(html.Html ?? "", html.BaseUrl ?? "about:blank");
                    return true;
                }
                if (string.IsNullOrEmpty(key))
                    return false;
                Open(key, null, WebNavigationEvent.NewPage, true);
                return true;
            }

            public void Tap(WebControl control)
            {
                // Radio buttons toggle on their own, like check boxes. A phone's browser unchecks
                // the other radio buttons of a group when one is picked.
                if (control.Kind == WebKind.Check)
                    control.Checked = !control.Checked;
                else if (control.AppAction != null)
                    (_web as HybridWebView)?.InvokeAction(control.AppAction);
                else if (control.Kind == WebKind.Link)
                {
                    // Links to "#" anchors and javascript: links do nothing here, whereas a
                    // browser scrolls to the anchor or runs the script.
                    if (!string.IsNullOrEmpty(control.Href) && !control.Href.StartsWith("#") && !control.Href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                        Open(Resolve(control.Href), null, WebNavigationEvent.NewPage, true);
                }
                else if (control.Submits && control.Form != null)
                    Submit(control);
            }

            void Submit(WebControl button)
            {
                var fields = Page.Items.Where(i => i.Form == button.Form && i.Name != null
                        && ((i.Kind == WebKind.Field) || (i.Kind == WebKind.Check && i.Checked)))
                    .Select(i => new KeyValuePair<string, string>(i.Name, i.Value ?? (i.Kind == WebKind.Check ? "on" : "")))
                    .ToList();
                if (!string.IsNullOrEmpty(button.Name))
                    fields.Add(new KeyValuePair<string, string>(button.Name, button.Value ?? ""));
                var action = Resolve(string.IsNullOrEmpty(button.Form.Action) ? Page.Url : button.Form.Action);
                if (string.Equals(button.Form.Method, "post", StringComparison.OrdinalIgnoreCase))
                {
                    Open(action, new FormUrlEncodedContent(fields), WebNavigationEvent.NewPage, true);
                    return;
                }
                var query = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
                Open(action.Split('?')[0] + "?" + query, null, WebNavigationEvent.NewPage, true);
            }

            string Resolve(string href)
            {
                try
                {
                    return new Uri(new Uri(Page?.Url ?? _loadedKey), href).ToString();
                }
                catch (Exception)
                {
                    return href;
                }
            }

            /// <summary>
            /// Goes to url as the platform's web view does: Navigating (which the app may cancel),
            /// the load, Navigated, then the page's own call into the app when it makes one on load.
            /// </summary>
            void Open(string url, HttpContent post, WebNavigationEvent how, bool record)
            {
                var controller = (IWebViewController)_web;
                var source = new UrlWebViewSource { Url = url };
                var navigating = new WebNavigatingEventArgs(how, source, url);
                controller.SendNavigating(navigating);
                if (navigating.Cancel)
                    return;
                var result = WebNavigationResult.Success;
                try
                {
                    var uri = new Uri(url);
                    // Only http and https addresses on a loopback host are fetched. Any other
                    // address fails as if offline, where Android's WebView would load it over the
                    // network.
                    if ((uri.Scheme != "http" && uri.Scheme != "https") || !(uri.IsLoopback))
                        throw new HttpRequestException("offline: " + url);
                    // The page loads synchronously on the calling thread, so Navigated is raised
                    // before Open returns. Android's WebView loads asynchronously and raises
                    // Navigated later.
                    var response = (post == null ? http.GetAsync(uri) : http.PostAsync(uri, post)).Result;
                    var type = response.Content.Headers.ContentType?.MediaType ?? "";
                    var body = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode)
                        result = WebNavigationResult.Failure;
                    if (type.Contains("html") || type.StartsWith("text/"))
                        Page = Parse(Encoding.UTF8.GetString(body), url);
                    else
                    {
                        Page = new WebPage { Url = url };
                        Page.Items.Add(new WebControl { Kind = WebKind.Text, Text = "(" + (type == "application/pdf" ? "PDF document" : type) + ", " + body.Length + " bytes)" });
                    }
                }
                catch (Exception)
                {
                    result = WebNavigationResult.Failure;
                    Page = new WebPage { Url = url };
                    Page.Items.Add(new WebControl { Kind = WebKind.Text, Text = "(the page can't be loaded)" });
                }
                if (record)
                {
                    _history.RemoveRange(_index + 1, _history.Count - _index - 1);
                    _history.Add(url);
                    _index = _history.Count - 1;
                }
                controller.CanGoBack = _index > 0;
                controller.CanGoForward = _index < _history.Count - 1;
                controller.SendNavigated(new WebNavigatedEventArgs(how, source, url, result));
                if (Page.AppAction != null)
                    (_web as HybridWebView)?.InvokeAction(Page.AppAction);
            }
        }

        static string Attr(string attributes, string name)
        {
            var m = Regex.Match(attributes, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            if (!m.Success)
                return Regex.IsMatch(attributes, @"\b" + name + @"\b(?!\s*=)", RegexOptions.IgnoreCase) ? "" : null;
            return WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
        }

        static readonly HashSet<string> blocks = new HashSet<string> { "p", "div", "br", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "tr", "table", "form", "hr", "section", "article", "header", "footer" };

        /// <summary>
        /// The page as a phone shows it: its text, links and buttons, and the fields of its forms.
        /// </summary>
        static WebPage Parse(string html, string url)
        {
            var page = new WebPage { Url = url };
            var body = Regex.Match(html, @"<body([^>]*)>", RegexOptions.IgnoreCase);
            if (body.Success)
                page.AppAction = Attr(body.Groups[1].Value, "data-app-action");
            // Scripts and styles are removed without being run, whereas Android's WebView runs a
            // page's JavaScript and applies its CSS.
            html = Regex.Replace(html, @"<(script|style|head|title)\b.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            html = Regex.Replace(html, @"<!--.*?-->|<![^>]*>", "", RegexOptions.Singleline);
            WebForm form = null;
            WebControl open = null;
            var pos = 0;
            foreach (Match tag in Regex.Matches(html, @"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>"))
            {
                var text = WebUtility.HtmlDecode(html.Substring(pos, tag.Index - pos));
                pos = tag.Index + tag.Length;
                if (open != null)
                    open.Text += text;
                else if (text.Length > 0)
                    page.Items.Add(new WebControl { Kind = WebKind.Text, Text = text });
                var closing = tag.Groups[1].Value == "/";
                var name = tag.Groups[2].Value.ToLowerInvariant();
                var attributes = tag.Groups[3].Value;
                if (open != null)
                {
                    if (closing && (name == "a" || name == "button" || name == "textarea"))
                    {
                        open.Text = Regex.Replace(open.Text ?? "", @"\s+", " ").Trim();
                        if (open.Kind == WebKind.Field)
                        {
                            open.Value = open.Text;
                            open.Text = null;
                        }
                        open = null;
                    }
                    continue;
                }
                if (blocks.Contains(name))
                    page.Items.Add(new WebControl { Kind = WebKind.Break });
                if (closing)
                {
                    if (name == "form")
                        form = null;
                    continue;
                }
                // Only form, a, button, textarea and input elements become controls. Select lists,
                // images and other elements are left out and add nothing to a submitted form,
                // whereas a browser shows a select and submits its chosen option.
                switch (name)
                {
                    case "form":
                        form = new WebForm { Action = Attr(attributes, "action"), Method = Attr(attributes, "method") ?? "get" };
                        break;
                    case "a":
                        open = new WebControl { Kind = WebKind.Link, Href = Attr(attributes, "href"), AppAction = Attr(attributes, "data-app-action"), Text = "" };
                        page.Items.Add(open);
                        break;
                    case "button":
                        var type = (Attr(attributes, "type") ?? "submit").ToLowerInvariant();
                        open = new WebControl { Kind = WebKind.Button, Name = Attr(attributes, "name"), Value = Attr(attributes, "value"), AppAction = Attr(attributes, "data-app-action"), Submits = type == "submit", Form = form, Text = "" };
                        page.Items.Add(open);
                        break;
                    case "textarea":
                        open = new WebControl { Kind = WebKind.Field, Name = Attr(attributes, "name"), Form = form, Text = "" };
                        page.Items.Add(open);
                        break;
                    case "input":
                        var inputType = (Attr(attributes, "type") ?? "text").ToLowerInvariant();
                        var input = new WebControl { Name = Attr(attributes, "name"), Value = Attr(attributes, "value"), Form = form };
                        if (inputType == "checkbox" || inputType == "radio")
                        {
                            input.Kind = WebKind.Check;
                            input.Checked = Attr(attributes, "checked") != null;
                        }
                        else if (inputType == "submit" || inputType == "button")
                        {
                            input.Kind = WebKind.Button;
                            input.Text = input.Value ?? "Submit";
                            input.Submits = inputType == "submit";
                            input.AppAction = Attr(attributes, "data-app-action");
                        }
                        else
                        {
                            input.Kind = WebKind.Field;
                            input.Hidden = inputType == "hidden";
                            input.Value = input.Value ?? "";
                        }
                        page.Items.Add(input);
                        break;
                }
            }
            if (pos < html.Length && open == null)
                page.Items.Add(new WebControl { Kind = WebKind.Text, Text = WebUtility.HtmlDecode(html.Substring(pos)) });
            return page;
        }
    }
}
