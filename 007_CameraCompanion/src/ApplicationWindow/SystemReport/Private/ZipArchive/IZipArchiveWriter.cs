/*
 * Collects directory contents into an archive, then saves the archive to a file asynchronously.
 */
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private.ZipArchive
{
    internal interface IZipArchiveWriter
    {
        /// <summary>
        /// The archive path defaults to null when it is omitted.
        /// </summary>
        void AddFilesFromDirectory(string directoryPath, string archiveDirectoryPath = null);

        Task SaveAsync(string outputFilePath);
    }
}
