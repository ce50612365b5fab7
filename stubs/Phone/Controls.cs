// Finds what the user means on screen and works it as a finger would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Phone
{
    static class Controls
    {
        /// <summary>
        /// The element whose name or text is what; an exact match wins over one that differs in
        /// case, which wins over one that only contains it. "WHAT#N" is the N-th of them on screen.
        /// </summary>
        static Element Find(IEnumerable<Element> roots, string what, Func<Element, bool> kind)
        {
            var hash = what.LastIndexOf('#');
            var nth = hash > 0 && int.TryParse(what.Substring(hash + 1), out var number) && number > 0 ? number : 0;
            what = nth > 0 ? what.Substring(0, hash) : what;
            var all = roots.SelectMany(Tree.Descendants).Where(kind).ToList();
            Func<string, bool>[] tests =
            {
                s => s == what,
                s => string.Equals(s, what, StringComparison.OrdinalIgnoreCase),
                s => s.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0,
            };
            foreach (var test in tests)
            {
                var found = all.Where(e => Names(e).Any(n => !string.IsNullOrEmpty(n) && test(n))).Skip(Math.Max(nth, 1) - 1).FirstOrDefault();
                if (found != null)
                    return found;
            }
            return null;
        }

        static IEnumerable<string> Names(Element e)
        {
            yield return e.StyleId;
            if (string.IsNullOrEmpty(e.StyleId))
                yield return Screen.FieldName(e);
            switch (e)
            {
                case Label label:
                    var text = Screen.Clean(Screen.LabelText(label));
                    yield return text.Length > 0 || !string.IsNullOrEmpty(e.StyleId) ? text : Screen.IconName(label);
                    break;
                case Image image: if (string.IsNullOrEmpty(e.StyleId)) yield return Screen.IconName(image); break;
                case Button button: yield return Screen.Clean(button.Text); break;
                case Entry entry: yield return entry.Placeholder; break;
                case Editor editor: yield return editor.Placeholder; break;
                case SearchBar search: yield return search.Placeholder; break;
                case Picker picker: yield return picker.Title; break;
                case XamForms.Controls.Calendar _: yield return "calendar"; break;
            }
        }

        /// <summary>
        /// A tap, or with taps 2 a double tap: it runs the tap recognizers that ask for that many taps.
        /// </summary>
        public static string Tap(IEnumerable<Element> roots, string what, int taps = 1)
        {
            var pages = roots.OfType<Page>().ToList();
            var item = pages.SelectMany(p => p.ToolbarItems).FirstOrDefault(t => string.Equals(t.Text, what, StringComparison.OrdinalIgnoreCase));
            if (item != null)
            {
                ((IMenuItemController)item).Activate();
                return null;
            }
            var element = Find(roots, what, e => e is View);
            if (element == null)
            {
                // "WHAT in ROW": WHAT on the list row that shows ROW.
                var at = what.LastIndexOf(" in ", StringComparison.Ordinal);
                var row = at < 0 ? null : roots.SelectMany(Tree.Descendants).OfType<ListView>().SelectMany(Tree.Rows)
                    .FirstOrDefault(r => !r.IsHeader && Screen.RowText(r.Cell).IndexOf(what.Substring(at + 4), StringComparison.OrdinalIgnoreCase) >= 0);
                if (row != null)
                    return Tap(new Element[] { row.Cell }, what.Substring(0, at), taps);
                return Renderers.Tap(roots, what);
            }
            switch (element)
            {
                // The control is worked directly: Button.SendClicked runs only Clicked and the
                // Command, without the Pressed and Released events a real touch also raises, and
                // nothing checks IsEnabled or IsVisible, so a disabled or hidden button, check box
                // or switch still answers where a phone's touch would not.
                case Button button: button.SendClicked(); return null;
                case ImageButton imageButton: imageButton.SendClicked(); return null;
                case CheckBox check: check.IsChecked = !check.IsChecked; return null;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return null;
                case Xamarin.Forms.RadioButton radio: radio.IsChecked = true; return null;
                case Plugin.InputKit.Shared.Controls.RadioButton inputRadio: inputRadio.Click(); return null;
            }
            for (Element e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is View view)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => t.NumberOfTapsRequired == taps);
                    if (tap != null)
                    {
                        tap.SendTapped(view);
                        return null;
                    }
                }
                if (e is Cell cell && cell.Parent is ListView list)
                    return TapRow(list, cell);
            }
            // Text that only shows (a title holding the word) gives way to a web page's control.
            return Renderers.Tap(roots, what) == null ? null : what + " does nothing when tapped";
        }

        static string TapRow(ListView list, Cell cell)
        {
            // A list that recycles its cells makes a new cell at each walk: its row is found by the item it shows.
            var row = Tree.Rows(list).FirstOrDefault(r => r.Cell == cell && !r.IsHeader)
                ?? Tree.Rows(list).FirstOrDefault(r => cell.BindingContext != null && r.Cell?.BindingContext == cell.BindingContext && !r.IsHeader);
            if (row == null)
                return "that row can't be tapped";
            if (row.Group < 0)
                list.NotifyRowTapped(row.Index, cell);
            else
                list.NotifyRowTapped(row.Group, row.Index, cell);
            return null;
        }

        public static string Select(IEnumerable<Element> roots, string what)
        {
            var rows = roots.SelectMany(Tree.Descendants).OfType<ListView>().SelectMany(Tree.Rows).Where(r => !r.IsHeader).ToList();
            var row = rows.FirstOrDefault(r => string.Equals(Screen.RowText(r.Cell), what, StringComparison.OrdinalIgnoreCase))
                ?? rows.FirstOrDefault(r => Screen.RowText(r.Cell).IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
            if (row == null)
            {
                var header = roots.SelectMany(Tree.Descendants).OfType<ListView>().SelectMany(Tree.Rows)
                    .FirstOrDefault(r => r.IsHeader && Screen.RowText(r.Cell).IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
                if (header != null)
                    return Tap(new Element[] { header.Cell }, what);
                return "no list row shows " + what;
            }
            return TapRow(row.List, row.Cell);
        }

        /// <summary>
        /// "NAME TEXT": NAME is the entry's name or placeholder (the first word, or a quoted
        /// phrase); TEXT may be empty to clear it.
        /// </summary>
        public static string Type(IEnumerable<Element> roots, string rest)
        {
            var (name, text) = Split(rest);
            var element = Find(roots, name, e => e is InputView || e is SearchBar);
            switch (element)
            {
                case SearchBar search:
                    // The search runs on every type command, as if the user pressed the keyboard's
                    // search key each time.
                    search.SetValueFromRenderer(SearchBar.TextProperty, text);
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    return null;
                case InputView input:
                    Focus(input);
                    // The whole text arrives in one change, so TextChanged is raised once rather
                    // than once per key as on a phone, and Completed follows every time, as though
                    // the return key were always pressed.
                    input.SetValueFromRenderer(InputView.TextProperty, text);
                    if (input is Entry entry)
                        entry.SendCompleted();
                    return null;
            }
            return Renderers.Type(roots, name, text);
        }

        static WeakReference<VisualElement> focused;

        /// <summary>
        /// A finger on an entry: the one that had the focus loses it (Unfocused), this one gains it (Focused).
        /// </summary>
        static void Focus(VisualElement element)
        {
            if (focused != null && focused.TryGetTarget(out var before) && before != element && before.IsFocused)
                before.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            if (!element.IsFocused)
                element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            focused = new WeakReference<VisualElement>(element);
        }

        /// <summary>
        /// A picker the page keeps hidden and shows only to open its dialog counts too.
        /// </summary>
        public static string Pick(IEnumerable<Element> roots, string rest)
        {
            var (name, value) = Split(rest);
            Func<Element, bool> kind = e => e is Picker || e is DatePicker || e is TimePicker || e is XamForms.Controls.Calendar;
            var element = Find(roots, name, kind)
                ?? roots.SelectMany(AllBelow).Where(kind).FirstOrDefault(e => Names(e).Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)));
            switch (element)
            {
                case Picker picker:
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase))
                        ?? picker.Items.FirstOrDefault(i => i.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0));
                    if (index < 0)
                        return name + " has no item " + value;
                    // The item is chosen without the picker's dialog opening, so the Focused and
                    // Unfocused that a phone's picker raises around its dialog do not happen here.
                    picker.SelectedIndex = index;
                    return null;
                case DatePicker datePicker:
                    datePicker.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    return null;
                case TimePicker timePicker:
                    timePicker.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                    return null;
                case XamForms.Controls.Calendar calendar:
                    if (value == "<")
                        return calendar.ClickLeftArrow() ? null : "the calendar can't go back";
                    if (value == ">")
                        return calendar.ClickRightArrow() ? null : "the calendar can't go on";
                    return calendar.ClickDate(DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture)) ? null : value + " can't be chosen";
            }
            return "no picker is called " + name;
        }

        static IEnumerable<Element> AllBelow(Element root)
            => new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(AllBelow));

        static (string first, string rest) Split(string text)
        {
            text = text.Trim();
            if (text.StartsWith("\""))
            {
                var end = text.IndexOf('"', 1);
                if (end > 0)
                    return (text.Substring(1, end - 1), text.Substring(end + 1).Trim());
            }
            var space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1));
        }
    }
}
