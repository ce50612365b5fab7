namespace BaseXamarinApp
{
    /// <summary>
    /// Fixed font sizes that XAML reads through x:Static.
    /// </summary>
    public static class FontSizeUtility
    {
        public static double ListViewHeader { get; } = 18;

        /// <summary>
        /// The "Book Now" badge of a list row.
        /// </summary>
        public static double HomeBookAppointment { get; } = 16;
    }
}
