using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    /// <summary>
    /// The base of the image setting controls declared in markup.
    /// </summary>
    internal class ImageSettingBaseView : UserControl
    {
    }
}
