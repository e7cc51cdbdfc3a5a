namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    /// <summary>
    /// Implemented by FileOperations.
    /// </summary>
    internal interface IFileOperations
    {
        void RemoveFile(string path);
    }
}
