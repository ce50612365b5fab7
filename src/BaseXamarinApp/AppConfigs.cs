namespace BaseXamarinApp
{
    /// <summary>
    /// The portal address that RestCommonService talks to; App keeps it with the stored "appurl"
    /// setting.
    /// </summary>
    public static class AppConfigs
    {
        public static string AppUrl { get; set; }
    }
}
