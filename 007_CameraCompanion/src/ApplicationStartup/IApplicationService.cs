namespace CameraCompanion.ApplicationStartup
{
    /// <summary>
    /// Runs the application between App's startup and exit.
    /// </summary>
    internal interface IApplicationService
    {
        /// <summary>
        /// Shows the main window and starts what runs beside it.
        /// </summary>
        void Start(string[] args);

        /// <summary>
        /// Saves the main window's properties and disposes what Start began.
        /// </summary>
        void Stop();

        /// <summary>
        /// Called when Windows ends the session; setting cancel asks Windows not to.
        /// </summary>
        void HandleSessionEnding(ref bool cancel);
    }
}
