namespace CameraCompanion.ApplicationWindow.Error.Private
{
    /// <summary>
    /// What the error overlay asks the application to do.
    /// </summary>
    public enum ErrorOverlayAction
    {
        CloseOverlay,
        SignOut,
        LogOut,
        CloseApplication,
        RestartOffline
    }
}
