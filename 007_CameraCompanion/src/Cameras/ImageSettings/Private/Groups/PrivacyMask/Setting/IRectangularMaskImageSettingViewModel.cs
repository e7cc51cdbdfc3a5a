/*
 * A MaskPosition image setting view model that also raises PropertyChanged and reports whether the
 * mask is empty.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using System.ComponentModel;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting
{
    internal interface IRectangularMaskImageSettingViewModel : IImageSettingViewModel<MaskPosition>, IBindableImageSettingViewModel
    {
        event PropertyChangedEventHandler PropertyChanged;

        bool IsEmpty { get; }
    }
}
