/*
 * Hands out a view model for each kind of image setting by forwarding the setting's parameter to a
 * factory delegate injected for that kind. Callers pick the kind through overload resolution on
 * the parameter's generic arguments, so the setting type and its value type together choose the
 * factory. The class holds no state beyond the five delegates and does no work of its own; any
 * construction, sharing or lifetime rules come from the delegates supplied at construction.
 */
using System;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class ImageSettingViewModelProvider : IImageSettingViewModelProvider
    {
        /// <summary>
        /// One factory per setting kind; the value type paired with each kind (bool?, string, int?,
        /// MaskPosition) must match the view model's generic arguments, or the overload cannot be
        /// chosen.
        /// </summary>
        private readonly Func<ImageSettingViewModelParameter<BoolImageSetting, bool?>, BoolImageSettingViewModel> boolViewModelProvider;
        private readonly Func<ImageSettingViewModelParameter<StringImageSetting, string>, StringImageSettingViewModel> stringViewModelProvider;
        private readonly Func<ImageSettingViewModelParameter<EnumImageSetting, string>, EnumImageSettingViewModel> enumViewModelProvider;
        private readonly Func<ImageSettingViewModelParameter<IntegerImageSetting, int?>, IntegerImageSettingViewModel> integerViewModelProvider;
        private readonly Func<ImageSettingViewModelParameter<RectangularMaskImageSetting, MaskPosition>, RectangularMaskImageSettingViewModel> maskViewModelProvider;

        /// <summary>
        /// The delegates are stored as given, so a null factory only surfaces when its Provide
        /// overload is invoked.
        /// </summary>
        public ImageSettingViewModelProvider(
            Func<ImageSettingViewModelParameter<BoolImageSetting, bool?>, BoolImageSettingViewModel> boolViewModelProvider,
            Func<ImageSettingViewModelParameter<StringImageSetting, string>, StringImageSettingViewModel> stringViewModelProvider,
            Func<ImageSettingViewModelParameter<EnumImageSetting, string>, EnumImageSettingViewModel> enumViewModelProvider,
            Func<ImageSettingViewModelParameter<IntegerImageSetting, int?>, IntegerImageSettingViewModel> integerViewModelProvider,
            Func<ImageSettingViewModelParameter<RectangularMaskImageSetting, MaskPosition>, RectangularMaskImageSettingViewModel> maskViewModelProvider)
        {
            this.boolViewModelProvider = boolViewModelProvider;
            this.stringViewModelProvider = stringViewModelProvider;
            this.enumViewModelProvider = enumViewModelProvider;
            this.integerViewModelProvider = integerViewModelProvider;
            this.maskViewModelProvider = maskViewModelProvider;
        }

        public BoolImageSettingViewModel Provide(ImageSettingViewModelParameter<BoolImageSetting, bool?> parameter) => boolViewModelProvider(parameter);

        public StringImageSettingViewModel Provide(ImageSettingViewModelParameter<StringImageSetting, string> parameter) => stringViewModelProvider(parameter);

        /// <summary>
        /// Enum and string settings both carry string values, so only the first generic argument
        /// tells this overload apart from the string one.
        /// </summary>
        public EnumImageSettingViewModel Provide(ImageSettingViewModelParameter<EnumImageSetting, string> parameter) => enumViewModelProvider(parameter);

        public IntegerImageSettingViewModel Provide(ImageSettingViewModelParameter<IntegerImageSetting, int?> parameter) => integerViewModelProvider(parameter);

        public RectangularMaskImageSettingViewModel Provide(ImageSettingViewModelParameter<RectangularMaskImageSetting, MaskPosition> parameter) => maskViewModelProvider(parameter);
    }
}
