/*
 * File and folder calls for the PDF code; each member calls System.IO directly and lets its
 * exceptions reach the caller.
 */
using System.IO;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    /// <summary>
    /// The file system calls of the PDF service.
    /// </summary>
    internal class FileFolderWrapper : IFileFolderWrapper
    {
        public void WriteAllBytes(string path, byte[] bytes) => File.WriteAllBytes(path, bytes);

        public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);

        /// <summary>
        /// With recursive false, deleting a non-empty folder fails.
        /// </summary>
        public void DeleteDirectory(string path, bool recursive) => Directory.Delete(path, recursive);

        public void CreateDirectory(string path) => Directory.CreateDirectory(path);
    }
}
