/*
 * Creates the file writer filter for one export from its parameters, choosing by export format.
 * Both writers come from injected factory delegates. The ASF delegate receives the full parameter
 * set, while the MP4 delegate receives only the target path.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    [SingleInstance]
    internal class FileWriterFactory : IFileWriterFactory
    {
        private readonly Func<FileWriterParameters, IAsfWriter> asfWriterProvider;
        private readonly Func<string, IMp4Writer> mp4WriterProvider;

        public FileWriterFactory(Func<FileWriterParameters, IAsfWriter> asfWriterProvider, Func<string, IMp4Writer> mp4WriterProvider)
        {
            this.asfWriterProvider = asfWriterProvider;
            this.mp4WriterProvider = mp4WriterProvider;
        }

        public IWriteFilter<MediaFrame> GetFileWriter(FileWriterParameters parameters)
        {
            switch (parameters.ExportFormat)
            {
                case ExportFormat.Asf:
                    // Only the ASF writer gets the signature password, camera, name and file
                    // attributes.
                    return asfWriterProvider(parameters);
                case ExportFormat.Mp4:
                    return mp4WriterProvider(parameters.FilePath);
                default:
                    // Asserter.Fail is called for an unmapped format, and null is returned after
                    // it.
                    Asserter.Fail("Unknown export format: {0}", parameters.ExportFormat);
                    return null;
            }
        }
    }
}
