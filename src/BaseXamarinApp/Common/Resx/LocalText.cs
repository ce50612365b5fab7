namespace BaseXamarinApp.Common.Resx
{
    /// <summary>
    /// Texts of the class list grid, read from XAML through x:Static.
    /// </summary>
    public static class LocalText
    {
        public static string Grid_BookNow { get; } = "Book Now";

        public static string Grid_NoRecordsFound { get; } = "No Records Found.";

        public static string Grid_WaitListOnly { get; } = "Wait List Only";
    }
}
