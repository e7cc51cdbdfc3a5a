/*
 * Code-behind for the image settings window; it only loads the XAML-defined content.
 */
using CameraCompanion.Video.RenderWindow;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// Interaction logic for ImageSettingsDialog.xaml
    /// </summary>
    internal partial class ImageSettingsDialog : ChromeWindow
    {
        public ImageSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
