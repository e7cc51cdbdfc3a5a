/*
 * Copies a player executable bundled beside the application into an export folder, and reports
 * success as a bool instead of throwing. I/O and access failures are logged as warnings. An I/O
 * failure also calls CleanupDestinationFolder, which deletes any partial copy through an IFile
 * from the injected factory and only logs its own failures.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;

    internal class FilePlayerExporter : IFilePlayerExporter
    {
        private const string FileName = "TelvonexFilePlayerLight.exe";
        private const string FolderName = "TelvonexFilePlayer";
        private readonly Func<string, IFile> fileProvider;

        public FilePlayerExporter(Func<string, IFile> fileProvider)
        {
            this.fileProvider = fileProvider;
        }

        public async Task<bool> CopyFilePlayerAsync(string destinationFolder)
        {
            // The source path is built from AppDomain.CurrentDomain.BaseDirectory, not the current
            // working directory. So the executable has to sit in the FolderName subfolder of the
            // application folder.
            var sourceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FolderName, FileName);
            var destinationFile = Path.Combine(destinationFolder, FileName);

            try
            {
                using (var sourceStream = System.IO.File.Open(sourceFile, FileMode.Open, FileAccess.Read))
                {
                    using (var destinationStream = System.IO.File.Create(destinationFile))
                    {
                        // File.Create creates the destination or truncates it, so an earlier copy
                        // is overwritten. Both streams are disposed as the method returns true.
                        await sourceStream.CopyToAsync(destinationStream);
                        return true;
                    }
                }
            }
            catch (IOException e)
            {
                Log.Warn("Could not export TELVONEX File Player. {0}", e);

                CleanupDestinationFolder(destinationFolder);
            }
            catch (UnauthorizedAccessException uaException)
            {
                // An access failure skips cleanup, so whatever reached the destination stays
                // there.
                Log.Warn("Could not export TELVONEX File Player. {0}", uaException);
            }

            return false;
        }

        public void CleanupDestinationFolder(string destinationFolder)
        {
            var path = Path.Combine(destinationFolder, FileName);
            var fileToDelete = fileProvider.Invoke(path);

            try
            {
                fileToDelete.DeleteIfExisting();
            }
            catch (IOException e)
            {
                Log.Warn("Could not delete file \"{0}\": {1}", path, e);
            }
            catch (UnauthorizedAccessException uaException)
            {
                Log.Warn("Could not delete file \"{0}\": {1}", path, uaException);
            }
        }
    }
}
