namespace CameraCompanion.LiveView.FullScreen
{
    /// <summary>
    /// What happened to the full-screen view.
    /// </summary>
    internal enum FullScreenEvent
    {
        EnterSplitView,
        EnterSequence,
        Exit,
    }
}
