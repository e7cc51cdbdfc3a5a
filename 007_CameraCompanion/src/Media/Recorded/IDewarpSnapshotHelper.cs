using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.Dewarp;

namespace CameraCompanion.Media.Recorded
{
    /// <summary>
    /// Makes the dewarped view of a frame, as the dewarp data describe it.
    /// </summary>
    internal interface IDewarpSnapshotHelper
    {
        Task<BitmapSource> CreateDewarpedSnapshotAsync(DewarpData dewarpData, BitmapSource frame);
    }
}
