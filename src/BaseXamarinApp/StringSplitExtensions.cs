using System;

namespace BaseXamarinApp
{
    public static class StringSplitExtensions
    {
        /// <summary>
        /// Splits at each occurrence of the whole separator text, keeping empty parts, e.g.
        /// "Mon$09:00" gives "Mon" and "09:00". netstandard2.0 has no string.Split(string), which
        /// the pages call.
        /// </summary>
        public static string[] Split(this string text, string separator)
        {
            return text.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
