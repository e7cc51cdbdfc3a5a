/*
 * Builds ExposureSettings for one image source. For each of the eight exposure settings, the
 * injected path provider gives a parameter path for that source index. The shared image-settings
 * parser then reads the typed value at that path from the parameter tree.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    /// <summary>
    /// Reads the exposure group of one image source from a parameter tree.
    /// </summary>
    class ExposureSettingsParser : IImageSettingsGroupParser<ExposureSettings>
    {
        /// <summary>
        /// Does the typed reading; this class only chooses paths and setting types.
        /// </summary>
        private readonly IImageSettingsParser imageSettingsParser;
        /// <summary>
        /// Maps an image source index to the parameter path of each exposure setting.
        /// </summary>
        private readonly IExposureParameterPaths parameterPaths;

        public ExposureSettingsParser(IImageSettingsParser imageSettingsParser, IExposureParameterPaths parameterPaths)
        {
            this.imageSettingsParser = imageSettingsParser;
            this.parameterPaths = parameterPaths;
        }

        public ExposureSettings Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, IGroupInfoCache groupInfoCache)
        {
            // A null tree is rejected before any path lookup or parsing starts.
            parameterTree.RequiresNotNull();

            // Each argument picks the parse method that matches the constructor parameter type:
            // enum, integer or bool. Arguments are evaluated left to right, so the paths are
            // requested and parsed in constructor order, and a failure in one stops the rest.
            return new ExposureSettings(
                imageSettingsParser.ParseEnumImageSetting(parameterTree, parameterPaths.GetFlickerControlParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseIntegerImageSetting(parameterTree, parameterPaths.GetBlurNoiseTradeOffParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseEnumImageSetting(parameterTree, parameterPaths.GetMaxShutterParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseEnumImageSetting(parameterTree, parameterPaths.GetMaxGainParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseIntegerImageSetting(parameterTree, parameterPaths.GetExposureLevelParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseEnumImageSetting(parameterTree, parameterPaths.GetWideDynamicRangeParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseBoolImageSetting(parameterTree, parameterPaths.GetDynamicContrastEnabledParameterPath(imageSourceIndex)),
                imageSettingsParser.ParseIntegerImageSetting(parameterTree, parameterPaths.GetDynamicContrastLevelParameterPath(imageSourceIndex)));
        }
    }
}
