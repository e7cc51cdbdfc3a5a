using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Scrubbing
{
    /// <summary>
    /// Shows the frame at a scrubbed position, and ResetScrubbingImageAsync returns the image to
    /// the current timeline position.
    /// </summary>
    internal interface IScrubbingControlViewModel : IViewModelBase
    {
        /// <summary>The image representing the scrubbing position.</summary>
        BitmapSource Image { get; }

        /// <summary>
        /// Sets the scrubbing image, loading it from the service if needed.
        /// </summary>
        /// <param name="position">The requested scrubbing image position.</param>
        Task SetScrubbingImageAsync(System.DateTime position);

        /// <summary>
        /// Resets the scrubbing image back to the current position on timeline.
        /// </summary>
        Task ResetScrubbingImageAsync();
    }
}
