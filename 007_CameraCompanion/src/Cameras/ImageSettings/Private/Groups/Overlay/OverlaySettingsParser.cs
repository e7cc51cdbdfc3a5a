/*
 * Turns a camera parameter tree into an OverlaySettings for one image source. Parse calls one
 * helper per setting, and each helper gets its path from IOverlayParameterPaths and the typed
 * setting from IImageSettingsParser. String settings also take a predicate that marks a read value
 * as unusable, plus a replacement value. The overlay text falls back to the selected camera's
 * name, and the date and time formats fall back to the first predefined format. The helper calls
 * follow the order of the OverlaySettings constructor arguments.
 */
using System;
using System.Linq;
using Telvonex.Core.Contracts;
using Parameter = Telvonex.Core.Contracts.Parameter;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.Name;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal class OverlaySettingsParser : IImageSettingsGroupParser<OverlaySettings>
    {
        private readonly IImageSettingsParser imageSettingsParser;
        private readonly IOverlayParameterPaths parameterPaths;
        /// <summary>
        /// The selection and name services are used only to build the default overlay text.
        /// </summary>
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly INameService nameService;

        public OverlaySettingsParser(
            IImageSettingsParser imageSettingsParser,
            IOverlayParameterPaths parameterPaths,
            ICameraSelectionService cameraSelectionService,
            INameService nameService)
        {
            this.imageSettingsParser = imageSettingsParser;
            this.parameterPaths = parameterPaths;
            this.cameraSelectionService = cameraSelectionService;
            this.nameService = nameService;
        }

        public OverlaySettings Parse(
            ParameterTree parameterTree,
            ImageSourceIndex imageSourceIndex,
            IGroupInfoCache groupInfoCache)
        {
            // The tree is checked once here, before the nine helpers read from it.
            Parameter.RequiresNotNull(parameterTree, nameof(parameterTree));

            return new OverlaySettings(
                ParseShowText(parameterTree, imageSourceIndex),
                ParseOverlayText(parameterTree, imageSourceIndex),
                ParseShowDate(parameterTree, imageSourceIndex),
                ParseCustomDateFormatEnabled(parameterTree),
                ParseCustomTimeFormatEnabled(parameterTree),
                ParseDateFormat(parameterTree),
                ParseShowTime(parameterTree, imageSourceIndex),
                ParseTimeFormat(parameterTree),
                ParseBackgroundColor(parameterTree, imageSourceIndex));
        }

        private BoolImageSetting ParseShowText(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseBoolImageSetting(parameterTree, parameterPaths.GetShowTextParameterPath(imageSourceIndex));
        }

        private StringImageSetting ParseOverlayText(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            // string.IsNullOrEmpty flags null or empty text, and GetDefaultOverlayText supplies
            // the value to use in that case.
            return imageSettingsParser.ParseStringImageSetting(
                parameterTree,
                parameterPaths.GetOverlayTextParameterPath(imageSourceIndex),
                string.IsNullOrEmpty,
                GetDefaultOverlayText());
        }

        private BoolImageSetting ParseShowDate(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseBoolImageSetting(parameterTree, parameterPaths.GetShowDateParameterPath(imageSourceIndex));
        }

        private BoolImageSetting ParseCustomDateFormatEnabled(ParameterTree parameterTree)
        {
            return imageSettingsParser.ParseBoolImageSetting(parameterTree, parameterPaths.GetCustomDateFormatEnabledParameterPath());
        }

        private BoolImageSetting ParseCustomTimeFormatEnabled(ParameterTree parameterTree)
        {
            return imageSettingsParser.ParseBoolImageSetting(parameterTree, parameterPaths.GetCustomTimeFormatEnabledParameterPath());
        }

        /// <summary>
        /// The predicate is true for any value not found in PredefinedDateFormats, such as a custom
        /// format string the camera holds but the list lacks.
        /// </summary>
        private StringImageSetting ParseDateFormat(ParameterTree parameterTree)
        {
            // GetDefaultDateTimeText is used when camera does not return a supported date format.
            // It is the same as returned, but only to make it supported.
            return imageSettingsParser.ParseStringImageSetting(
                parameterTree,
                parameterPaths.GetDateFormatParameterPath(),
                value => !OverlaySettingsViewModelsProvider.PredefinedDateFormats.Contains(value),
                GetDefaultDateTimeText());
        }

        private BoolImageSetting ParseShowTime(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseBoolImageSetting(parameterTree, parameterPaths.GetShowTimeParameterPath(imageSourceIndex));
        }

        /// <summary>
        /// Same scheme as ParseDateFormat, checked against PredefinedTimeFormats.
        /// </summary>
        private StringImageSetting ParseTimeFormat(ParameterTree parameterTree)
        {
            // GetDefaultTimeFormat is used when camera does not return a supported time format.
            // It is the same as returned, but only to make it supported.
            return imageSettingsParser.ParseStringImageSetting(
                parameterTree,
                parameterPaths.GetTimeFormatParameterPath(),
                value => !OverlaySettingsViewModelsProvider.PredefinedTimeFormats.Contains(value),
                GetDefaultTimeFormat());
        }

        private EnumImageSetting ParseBackgroundColor(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseEnumImageSetting(
                parameterTree,
                parameterPaths.GetBackgroundColorParameterPath(imageSourceIndex));
        }

        /// <summary>
        /// Returns the name of whichever camera is selected when Parse runs, but only if the name
        /// service has one and every character passes Latin1Verifier. For example, a name
        /// containing '€' yields an empty string instead.
        /// </summary>
        private string GetDefaultOverlayText()
        {
            // Latin1 validation is used here since that is the only constraint for the
            // OSD title parameter.
            var cameraId = cameraSelectionService.SelectedCameraId;
            return nameService.TryGetName(cameraId, out string name) && Latin1Verifier.IsLatin1Compatible(name)
                ? name
                : string.Empty;
        }

        private static string GetDefaultDateTimeText()
        {
            // First() throws InvalidOperationException on an empty sequence, so
            // PredefinedDateFormats must hold at least one entry.
            return OverlaySettingsViewModelsProvider.PredefinedDateFormats.First();
        }

        private static string GetDefaultTimeFormat()
        {
            // Same rule as GetDefaultDateTimeText: PredefinedTimeFormats must not be empty.
            return OverlaySettingsViewModelsProvider.PredefinedTimeFormats.First();
        }
    }
}
