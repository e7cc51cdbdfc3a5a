/*
 * Wraps one file path, which is fixed at construction and must not be null, so the file can be
 * deleted through IFile.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    internal class File : IFile
    {
        private readonly string path;

        public File(string path)
        {
            Parameter.RequiresNotNull(path, nameof(path));

            this.path = path;
        }

        public bool DeleteIfExisting()
        {
            // System.IO.File is written out in full because this class is itself named File.
            if (System.IO.File.Exists(path))
            {
                Log.Info("Deleting file \"{0}\"", path);
                System.IO.File.Delete(path);

                return true;
            }

            return false;
        }
    }
}
