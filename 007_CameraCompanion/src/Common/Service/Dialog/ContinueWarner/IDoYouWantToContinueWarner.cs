namespace CameraCompanion.Common.Service.Dialog.ContinueWarner
{
    /// <summary>
    /// Asks the user whether to continue while the system is busy; a false result means the action
    /// should stop.
    /// </summary>
    public interface IDoYouWantToContinueWarner
    {
        /// <summary>
        /// Warn if system is busy.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        /// <param name="telemetryText">Telemetry text. If null, message will be reported to telemetry.</param>
        /// <returns>True if user wants to continue, otherwise false.</returns>
        bool Warn(string title, string message, string telemetryText);
    }
}
