using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the My Account and My Billings menus.
    /// </summary>
    public class MyAccountModel
    {
        public string Name { get; set; }

        /// <summary>
        /// Key the page switches on to open the entry's page, e.g. "profile" or "invoice".
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// A glyph of the icon font, not an image path.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Number shown on the icon as a badge, e.g. unread notifications.
        /// </summary>
        public int IconCount { get; set; }

        public bool IconCountShow => IconCount > 0;

        /// <summary>
        /// 0, 1 or 2, as the callers give it with each glyph.
        /// </summary>
        public int IconFamilyType { get; set; }

        /// <summary>
        /// The font the Icon glyph is drawn with: the app's "Fonticomoon" resource (a string, or an
        /// OnPlatform of one), the icon font the side menu also draws these glyphs with; null when
        /// the resource is missing.
        /// </summary>
        public string FontFamilyBy
        {
            get
            {
                object font = null;
                Application.Current?.Resources.TryGetValue("Fonticomoon", out font);
                if (font is OnPlatform<string> onPlatform)
                {
                    return onPlatform;
                }
                return font as string;
            }
        }
    }
}
