/*
 * Base for typed setting view models: a name, a support flag and a settable value of type T.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingViewModel<T> : IBindableImageSettingViewModel
    {
        string Name { get; }
        bool IsSupported { get; }
        T Value { get; set; }
    }
}
