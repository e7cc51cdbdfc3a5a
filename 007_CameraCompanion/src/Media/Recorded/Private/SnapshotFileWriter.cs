/*
 * Saves a bitmap as a JPEG file. The image is first encoded fully into memory. Then the target
 * folder is created and the bytes are copied asynchronously into the file, replacing any file
 * already there. IO and access errors are logged and returned as false; encoding errors are not
 * caught.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.Core.Logging;

namespace CameraCompanion.Media.Recorded.Private
{
    /// <summary>
    /// Encodes the frame as JPEG and writes it, making the folder if it does not exist yet.
    /// </summary>
    internal class SnapshotFileWriter : ISnapshotFileWriter
    {
        public async Task<bool> SaveSnapshotAsync(BitmapSource snapshot, string path)
        {
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(snapshot));

            using (var memoryStream = new MemoryStream())
            {
                // Encoding happens before the try, so an encoder failure reaches the caller as an
                // exception instead of a false result.
                encoder.Save(memoryStream);

                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // FileMode.Create overwrites an existing file, and the last argument opens it
                    // for asynchronous IO.
                    using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                    {
                        // Save leaves the stream position at the end; without this rewind, nothing
                        // would be copied.
                        memoryStream.Position = 0;
                        await memoryStream.CopyToAsync(fileStream);
                    }

                    return true;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Log.Warn("Could not save snapshot to {0}: {1}", path, e.Message);
                    return false;
                }
            }
        }
    }
}
