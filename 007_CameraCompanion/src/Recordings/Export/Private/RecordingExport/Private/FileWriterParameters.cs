/*
 * Immutable bundle of everything needed to create a file writer: target path, signature password,
 * camera, display name, export format and file attributes.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal class FileWriterParameters
    {
        public FileWriterParameters(string filePath, string signaturePassword, Camera camera, string name, ExportFormat exportFormat, FileAttributes fileAttributes)
        {
            // Fields are assigned as given with no validation. The signature password is passed in
            // as given.
            SignaturePassword = signaturePassword;
            Camera = camera;
            Name = name;
            ExportFormat = exportFormat;
            FilePath = filePath;
            FileAttributes = fileAttributes;
        }

        public FileAttributes FileAttributes { get; }

        public string FilePath { get; }

        public string SignaturePassword { get; }

        public Camera Camera { get; }

        public string Name { get; }

        public ExportFormat ExportFormat { get; }
    }
}
