/*
 * Describes one mask rectangle on screen: its index, name and enabled view models, a selection
 * flag, and a position and size held as settable scaled doubles.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal interface IRectangularMaskViewModel
    {
        bool IsSelected { get; set; }
        MaskIndex MaskIndex { get; }
        StringImageSettingViewModel Name { get; }
        BoolImageSettingViewModel IsEnabled { get; }
        double ScaledX { get; set; }
        double ScaledY { get; set; }
        double ScaledWidth { get; set; }
        double ScaledHeight { get; set; }
    }
}
