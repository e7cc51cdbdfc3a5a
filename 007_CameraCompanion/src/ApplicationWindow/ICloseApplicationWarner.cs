namespace CameraCompanion.ApplicationWindow
{
    /// <summary>
    /// Asks the user to confirm closing while a warning is active.
    /// </summary>
    internal interface ICloseApplicationWarner
    {
        void SetWarningState(bool active, string message = null);

        bool ConfirmClosure();
    }
}
