using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace CameraCompanion.Media.Recorded
{
    /// <summary>
    /// Saves a frame as a snapshot file.
    /// </summary>
    internal interface ISnapshotFileWriter
    {
        /// <summary>
        /// Returns whether the file was written.
        /// </summary>
        Task<bool> SaveSnapshotAsync(BitmapSource snapshot, string path);
    }
}
