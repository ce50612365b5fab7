using System;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the side menu.
    /// </summary>
    public class MenuItemModel
    {
        public string Title { get; set; }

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
        /// The page created when the entry is chosen, with args as its constructor arguments.
        /// </summary>
        public Type TargetType { get; set; }

        public object[] args { get; set; }
    }
}
