/*
 * Immutable bundle of what one image setting view model needs: the handler that receives changes,
 * a non-blank display name, the setting object itself, and whether changing it needs a video
 * reload. Construction rejects a blank name or a null setting, but does not check the handler. The
 * second constructor forwards to the first with the reload flag fixed.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// TU is the setting's value type, and T must be an ImageSetting of that type.
    /// </summary>
    internal class ImageSettingViewModelParameter<T, TU> where T : ImageSetting<TU>
    {
        public ImageSettingViewModelParameter(
            IImageSettingsChangedHandler imageSettingsChangedHandler, string name, T imageSetting, bool changingRequiresVideoReload)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNull(imageSetting);

            ImageSettingsChangedHandler = imageSettingsChangedHandler;
            Name = name;
            ImageSetting = imageSetting;
            ChangingRequiresVideoReload = changingRequiresVideoReload;
        }

        /// <summary>
        /// The form the settings groups call; a setting made this way never requires a video reload.
        /// </summary>
        public ImageSettingViewModelParameter(
            IImageSettingsChangedHandler paramImageSettingsChangedHandler, string name, T imageSetting,
            bool listenToParameterChanges = true, bool supportsInvertedValue = false)
            : this(paramImageSettingsChangedHandler, name, imageSetting, false)
        {
        }

        public IImageSettingsChangedHandler ImageSettingsChangedHandler
        {
            get;
        }

        public string Name
        {
            get;
        }

        public T ImageSetting
        {
            get;
        }

        public bool ChangingRequiresVideoReload
        {
            get;
        }
    }
}
