namespace CameraCompanion.ApplicationWindow.Workspace
{
    /// <summary>
    /// The workspace a workspace container opens with.
    /// </summary>
    public enum WorkspaceContent
    {
        Recordings,
        Configuration,
        LiveView
    }
}
