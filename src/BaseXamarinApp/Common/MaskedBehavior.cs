/*
 * Hooks TextChanged on an Entry. On each change it rebuilds the text from its digits alone by
 * walking the mask, and writes the text back only when it differs.
 */
using System.Text;
using Xamarin.Forms;

namespace BaseXamarinApp.Common
{
    /// <summary>
    /// Formats an entry's digits to a mask as they are typed: each '#' takes the next digit,
    /// any other mask character is put in between ("####-####-####-####", "##/##").
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }
        /// <summary>
        /// 0 or less means no limit; otherwise the formatted text is cut to this many characters.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(e.NewTextValue) || string.IsNullOrEmpty(Mask))
                return;

            var digits = new StringBuilder();
            foreach (char c in e.NewTextValue)
            {
                if (char.IsDigit(c))
                    digits.Append(c);
            }

            var text = new StringBuilder();
            int next = 0;
            // Stops when the digits run out, so a separator appears only before a digit: with
            // "##/##", "123" gives "12/3" and "12" stays "12".
            foreach (char m in Mask)
            {
                if (next >= digits.Length)
                    break;
                text.Append(m == '#' ? digits[next++] : m);
            }
            if (MaxLength > 0 && text.Length > MaxLength)
                text.Length = MaxLength;

            // Writing Text fires TextChanged again; the rerun produces the same text, and this
            // check ends the loop.
            if (entry.Text != text.ToString())
                entry.Text = text.ToString();
        }
    }
}
