/*
 * Deletes a file by path, logging instead of throwing when deletion fails with an IO or access
 * error. A finally block can therefore call it without replacing the original result or exception.
 */
using System.IO;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    internal class FileOperations : IFileOperations
    {
        public void RemoveFile(string path)
        {
            try
            {
                // File.Delete does nothing for a file that does not exist, so a repeated call is
                // harmless; other exceptions, such as those for an invalid path argument, still
                // propagate.
                File.Delete(path);
            }
            catch (IOException ex)
            {
                Log.Warn("File could not be removed: {0}", ex);
            }
            catch (System.UnauthorizedAccessException ex)
            {
                Log.Warn("File could not be removed: {0}", ex);
            }
        }
    }
}
