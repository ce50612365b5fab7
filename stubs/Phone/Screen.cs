// The phone's screen as text: the page on top, its header and content, list rows, the top popup
// and any alert.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Renders the phone as plain text: the menu of any open flyout, the top content page with its
    /// title, title view, toolbar items and visible content, popups that were shown and closed, the
    /// top popup, any alert, action sheet or prompt, and every crash. Write walks the tree through
    /// Tree.Children and skips invisible elements; it hands each ListView to Tree.Rows so that
    /// RowText prints every row as one line. Describe turns one control into one line. When a
    /// control has no StyleId, Describe names it by its placeholder, its title or the page field
    /// that holds it, and names an untitled tappable icon by its tap handler's method. Clean
    /// removes line breaks and characters from U+E000 to U+F8FF.
    /// </summary>
    static class Screen
    {
        public static string Render(PhoneHost host, List<Page> pages, IReadOnlyList<PopupPage> popups, object dialog, List<Exception> crashes, List<PopupPage> closed)
        {
            var text = new StringBuilder();
            var leaf = pages.LastOrDefault(p => p is ContentPage);
            if (pages.Any(p => p is FlyoutPage f && f.IsPresented))
            {
                var menu = pages.OfType<FlyoutPage>().First().Flyout;
                text.AppendLine("== menu ==");
                Write(menu, text, "");
            }
            if (leaf != null)
            {
                if (pages.Any(p => p is FlyoutPage f && !f.IsPresented && CanOpenMenu(f)))
                    text.AppendLine("[menu]");
                text.AppendLine("== " + leaf.GetType().Name + (string.IsNullOrEmpty(leaf.Title) ? "" : ": " + leaf.Title) + " ==");
                var titleView = NavigationPage.GetTitleView(leaf);
                if (titleView != null)
                    Write(titleView, text, "");
                foreach (var item in leaf.ToolbarItems)
                    text.AppendLine("[" + item.Text + "]");
                Write(leaf, text, "");
            }
            foreach (var shown in closed)
            {
                text.AppendLine("-- popup " + shown.GetType().Name + " (shown, now closed) --");
                Write(shown, text, "  ");
            }
            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                text.AppendLine("-- popup " + popup.GetType().Name + " --");
                Write(popup, text, "  ");
            }
            switch (dialog)
            {
                case AlertArguments alert:
                    text.AppendLine("!! alert: " + alert.Title + (string.IsNullOrEmpty(alert.Message) ? "" : ": " + alert.Message)
                        + (alert.Accept != null ? " [" + alert.Accept + "]" : "") + (alert.Cancel != null ? " [" + alert.Cancel + "]" : ""));
                    break;
                case ActionSheetArguments sheet:
                    text.AppendLine("!! choose: " + sheet.Title + " " + string.Join(" ", new[] { sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Cancel }).Where(b => b != null).Select(b => "[" + b + "]")));
                    break;
                case PromptArguments prompt:
                    text.AppendLine("!! prompt: " + prompt.Title + ": " + prompt.Message + " [" + prompt.Accept + "] [" + prompt.Cancel + "]");
                    break;
            }
            foreach (var crash in crashes)
                text.AppendLine("!! the app crashed: " + crash.GetType().Name + ": " + crash.Message);
            return text.ToString().TrimEnd();
        }

        static void Write(Element element, StringBuilder text, string indent)
        {
            if (element is VisualElement v && !v.IsVisible)
                return;
            var line = Describe(element);
            if (line != null)
                text.AppendLine(indent + line);
            if (element is ListView list)
            {
                if (list.HeaderElement != null)
                    Write(list.HeaderElement, text, indent);
                foreach (var row in Tree.Rows(list))
                {
                    var rowText = RowText(row.Cell);
                    if (row.IsHeader)
                    {
                        if (rowText.Length > 0)
                            text.AppendLine(indent + "  == " + rowText);
                    }
                    else
                        text.AppendLine(indent + "  - " + rowText);
                }
                if (list.FooterElement != null)
                    Write(list.FooterElement, text, indent);
                return;
            }
            foreach (var child in Tree.Children(element))
                Write(child, text, indent);
        }

        public static string RowText(Cell cell)
        {
            if (cell == null)
                return "";
            if (cell is TextCell textCell)
                return Clean(string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(s => !string.IsNullOrWhiteSpace(s))));
            var parts = Tree.Descendants(cell).Select(Describe).Where(s => !string.IsNullOrWhiteSpace(s));
            return string.Join(" | ", parts);
        }

        /// <summary>
        /// One element as a line, or null for one that shows nothing of its own.
        /// </summary>
        public static string Describe(Element element)
        {
            var name = string.IsNullOrEmpty(element.StyleId) ? null : element.StyleId;
            switch (element)
            {
                case Label label:
                    var text = Clean(LabelText(label));
                    if (text.Length > 0)
                        return text;
                    name = name ?? IconName(label);
                    return name != null && Tappable(label) ? "{" + name + "}" : null;
                case Button button:
                    var caption = Clean(button.Text);
                    return "[" + (caption.Length > 0 ? caption : name ?? "button") + "]";
                case ImageButton imageButton:
                    return "[" + (name ?? "image button") + "]";
                case Image image:
                    name = name ?? IconName(image);
                    return name != null && Tappable(image) ? "{" + name + "}" : null;
                case Entry entry:
                    return (name ?? entry.Placeholder ?? FieldName(entry)) + ": \u00ab" + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text) + "\u00bb";
                case Editor editor:
                    return (name ?? editor.Placeholder) + ": \u00ab" + editor.Text + "\u00bb";
                case SearchBar search:
                    return (name ?? search.Placeholder) + ": \u00ab" + search.Text + "\u00bb";
                case Picker picker:
                    return (name ?? (string.IsNullOrEmpty(picker.Title) ? FieldName(picker) : picker.Title)) + ": <" + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + "> (" + string.Join(" | ", picker.Items) + ")";
                case DatePicker date:
                    return (name ?? "date") + ": <" + date.Date.ToString("yyyy-MM-dd") + ">";
                case TimePicker time:
                    return (name ?? "time") + ": <" + time.Time + ">";
                case Switch toggle:
                    return (name ?? "switch") + ": " + (toggle.IsToggled ? "on" : "off");
                case CheckBox check:
                    return "[" + (check.IsChecked ? "x" : " ") + "] " + (name ?? "");
                case Xamarin.Forms.RadioButton radio:
                    return "(" + (radio.IsChecked ? "o" : " ") + ") " + Clean(radio.Content?.ToString() ?? name);
                case Plugin.InputKit.Shared.Controls.RadioButton radio:
                    return "(" + (radio.IsChecked ? "o" : " ") + ") " + (name ?? "");
                case XamForms.Controls.Calendar calendar:
                    return (name ?? "calendar") + ": " + calendar.StartDate.ToString("MMMM yyyy") + (calendar.SelectedDate.HasValue ? ", selected " + calendar.SelectedDate.Value.ToString("yyyy-MM-dd") : "");
                case WebView web:
                    return Renderers.Describe(web);
                case ActivityIndicator busy:
                    return busy.IsRunning ? "(busy)" : null;
            }
            return null;
        }

        /// <summary>
        /// What a page built in code calls an element that has no x:Name: the page's field that holds it.
        /// </summary>
        public static string FieldName(Element element)
        {
            var page = element.Parent;
            while (page != null && !(page is Page))
                page = page.Parent;
            return page?.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(f => typeof(Element).IsAssignableFrom(f.FieldType) && ReferenceEquals(f.GetValue(page), element))?.Name;
        }

        /// <summary>
        /// What an icon with no name and no readable text is called: the handler its own tap runs.
        /// </summary>
        public static string IconName(View view)
        {
            // An icon that is all of a frame's or a layout's content answers its tap.
            var owner = view.GestureRecognizers.Count == 0 && ((view.Parent is ContentView box && box.Content == view)
                || (view.Parent is Layout<View> layout && layout.Children.Count == 1)) ? (View)view.Parent : view;
            var tap = owner.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            var handler = tap == null ? null : typeof(TapGestureRecognizer)
                .GetField("Tapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(tap) as Delegate;
            return handler?.GetInvocationList().Last().Method.Name;
        }

        /// <summary>
        /// The drawer opens by the button of the navigation bar over the detail's first page, or
        /// by a swipe where the page lets it.
        /// </summary>
        public static bool CanOpenMenu(FlyoutPage flyout)
        {
            var navigation = flyout.Detail as NavigationPage;
            return flyout.IsGestureEnabled || (navigation != null && navigation.CurrentPage != null
                && navigation.Navigation.NavigationStack.Count == 1 && NavigationPage.GetHasNavigationBar(navigation.CurrentPage));
        }

        static bool Tappable(View view)
        {
            for (Element e = view; e != null && !(e is Page); e = e.Parent)
                if (e is View v && v.GestureRecognizers.Count > 0)
                    return true;
            return false;
        }

        public static string LabelText(Label label)
        {
            if (label.FormattedText != null)
                return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            return label.Text ?? "";
        }

        /// <summary>
        /// Leaves out icon-font glyphs, which show nothing readable as text.
        /// </summary>
        public static string Clean(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            var kept = new string(text.Where(c => c < '\uE000' || c > '\uF8FF').ToArray());
            return kept.Replace("\r", " ").Replace("\n", " ").Trim();
        }
    }
}
