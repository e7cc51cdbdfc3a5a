using System.Threading.Tasks;

namespace CameraCompanion.Media.Snapshot
{
    /// <summary>
    /// A control that saves its current picture to a file; true when it was saved.
    /// </summary>
    internal interface IControlThumbnailSaver
    {
        Task<bool> SaveThumbnail(string filePath);
    }
}
