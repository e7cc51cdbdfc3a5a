/*
 * Parses the appearance settings of one image source out of a camera parameter tree. Parse calls
 * one helper per setting. The four integer settings first try the current parameter path and fall
 * back to the legacy path when the parsed result is not supported, while white balance and
 * orientation are read from the current path alone. All reading goes through the shared image
 * settings parser; this class only chooses the paths.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    class AppearanceSettingsParser : IImageSettingsGroupParser<AppearanceSettings>
    {
        private readonly IImageSettingsParser imageSettingsParser;
        
        // For backwards compatibility
        private readonly ILegacyAppearanceParameterPaths legacyParameterPaths;
        private readonly IAppearanceParameterPaths parameterPaths;

        public AppearanceSettingsParser(IImageSettingsParser imageSettingsParser, IAppearanceParameterPaths parameterPaths,
            ILegacyAppearanceParameterPaths legacyParameterPaths)
        {
            this.imageSettingsParser = imageSettingsParser;
            this.parameterPaths = parameterPaths;
            this.legacyParameterPaths = legacyParameterPaths;
        }
        
        public AppearanceSettings Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, IGroupInfoCache groupInfoCache)
        {
            // The tree is checked before any of the six helpers runs, so no setting is parsed from
            // a null tree.
            parameterTree.RequiresNotNull();

            // Arguments are evaluated left to right, so the settings are parsed in the
            // constructor's order.
            return new AppearanceSettings(
                ParseSaturation(parameterTree, imageSourceIndex), ParseContrast(parameterTree, imageSourceIndex),
                ParseBrightness(parameterTree, imageSourceIndex), ParseSharpness(parameterTree, imageSourceIndex), 
                ParseWhiteBalance(parameterTree, imageSourceIndex), 
                ParseOrientation(parameterTree, imageSourceIndex)
            );
        }
        
        private IntegerImageSetting ParseSaturation(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return ParseIntegerImageSetting(parameterTree, parameterPaths.GetSaturationParameterPath(imageSourceIndex),
                legacyParameterPaths.GetSaturationParameterPath(imageSourceIndex));
        }
        
        private IntegerImageSetting ParseContrast(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return ParseIntegerImageSetting(parameterTree, parameterPaths.GetContrastParameterPath(imageSourceIndex),
                legacyParameterPaths.GetContrastParameterPath(imageSourceIndex));
        }

        private IntegerImageSetting ParseBrightness(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return ParseIntegerImageSetting(parameterTree, parameterPaths.GetBrightnessParameterPath(imageSourceIndex),
                legacyParameterPaths.GetBrightnessParameterPath(imageSourceIndex));
        }

        private IntegerImageSetting ParseSharpness(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return ParseIntegerImageSetting(parameterTree, parameterPaths.GetSharpnessParameterPath(imageSourceIndex),
                legacyParameterPaths.GetSharpnessParameterPath(imageSourceIndex));
        }

        /// <summary>
        /// No legacy path exists for white balance, so an unsupported result is returned as it is.
        /// </summary>
        private EnumImageSetting ParseWhiteBalance(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseEnumImageSetting(parameterTree, 
                parameterPaths.GetWhiteBalanceParameterPath(imageSourceIndex));
        }

        private EnumImageSetting ParseOrientation(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseEnumImageSetting(parameterTree, 
                parameterPaths.GetOrientationParameterPath(imageSourceIndex));
        }
        
        /// <summary>
        /// Returns the current-path result whenever it is supported; otherwise returns whatever the
        /// legacy path yields, even if that is also unsupported. For example, a camera that has
        /// only the Video brightness parameter first gets an unsupported result from
        /// Sensor.Brightness, then gets its value from Video.Brightness.
        /// </summary>
        private IntegerImageSetting ParseIntegerImageSetting(ParameterTree parameterTree, string parameterPath,
            string legacyParameterPath)
        {
            // The local name says saturation, but this helper serves all four integer settings.
            var saturationSetting = imageSettingsParser.ParseIntegerImageSetting(parameterTree, parameterPath);
            return !saturationSetting.IsSupported
                ? imageSettingsParser.ParseIntegerImageSetting(parameterTree, legacyParameterPath)
                : saturationSetting;
        }
    }
}
