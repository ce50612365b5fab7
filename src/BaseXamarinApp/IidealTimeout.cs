namespace BaseXamarinApp
{
    /// <summary>
    /// The phone's idle clock, asked for through DependencyService. App locks behind the PIN page
    /// once onUserInteraction reaches 10 while the app is in the background.
    /// </summary>
    public interface IidealTimeout
    {
        /// <summary>
        /// Minutes since the user last interacted with the app.
        /// </summary>
        int onUserInteraction();

        /// <summary>
        /// Starts the idle count again from zero.
        /// </summary>
        void RestIdelTimeInteraction();
    }
}
