/*
 * Builds a PrivacyMaskSettingsCollection from a fetched parameter tree. Parse works out the
 * reference resolution first, because each mask window is built against it. It then reads the
 * color, discovers the mask indexes in the tree, reads the limit and reads the support flag. Every
 * single value goes through IImageSettingsParser, using paths from IPrivacyMaskParameterPaths, so
 * the tree must have been fetched with that class's GetAllParameterPaths.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using Common.Extensions;
using Telvonex.Core.Logging;
using static System.FormattableString;
using static Telvonex.Core.Text.Txt;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class PrivacyMaskSettingsParser : IImageSettingsGroupParser<PrivacyMaskSettingsCollection>
    {
        private const char ResolutionSeparator = ',';
        /// <summary>
        /// Used when the device does not report a maximum number of privacy masks.
        /// </summary>
        private const int DefaultNumberOfMaskWindows = 3;

        private readonly IImageSettingsParser imageSettingsParser;
        private readonly IPrivacyMaskParameterPaths privacyMaskParameterPaths;

        public PrivacyMaskSettingsParser(IImageSettingsParser imageSettingsParser, IPrivacyMaskParameterPaths privacyMaskParameterPaths)
        {
            this.imageSettingsParser = imageSettingsParser;
            this.privacyMaskParameterPaths = privacyMaskParameterPaths;
        }

        /// <summary>
        /// The steps run in order. Resolution comes first because ParseMaskWindows passes it into
        /// each PrivacyMaskSettings.
        /// </summary>
        public PrivacyMaskSettingsCollection Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, IGroupInfoCache groupInfoCache)
        {
            // A resolution cached in PrivacyMaskGroupInfo takes precedence. The device property is
            // parsed only when that value is null, and that path can throw.
            var resolution = groupInfoCache.GetInfo<GroupInfo.PrivacyMaskGroupInfo>().PrivacyMaskResolution ?? ParseNativeResolution(parameterTree);
            var color = ParseColor(parameterTree, imageSourceIndex);
            var maskWindows = ParseMaskWindows(parameterTree, imageSourceIndex, resolution);
            var maxNumberOfMaskWindows = ParseMaxNumberOfPrivacyMasks(parameterTree);
            var isSupported = ParseIsSupported(parameterTree);
            return new PrivacyMaskSettingsCollection(resolution, color, maskWindows, maxNumberOfMaskWindows, isSupported);
        }

        private EnumImageSetting ParseColor(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
        {
            return imageSettingsParser.ParseEnumImageSetting(parameterTree, privacyMaskParameterPaths.GetColorParameterPath(imageSourceIndex));
        }

        /// <summary>
        /// Mask indexes are not fixed, so they are found from the parameter names in the tree
        /// instead of being counted up from 0.
        /// </summary>
        private IImmutableList<PrivacyMaskSettings> ParseMaskWindows(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, Resolution nativeResolution)
        {
            // Splits every name into dot segments, keeps those that start with M, and parses the
            // rest as uint. For Image.I0.Overlay.MaskWindows.M2.XPos, the MaskWindows segment
            // becomes askWindows and fails to parse, while M2 gives 2. Distinct makes sure each
            // window is parsed once, even though it has several parameters.
            return parameterTree.Parameters(I($"Image.I{imageSourceIndex}.Overlay.MaskWindows.M"))
                .SelectMany(parameter => parameter.FullName.Split('.'))
                .Where(parameterGroup => parameterGroup.First() == 'M')
                .Select(parameterGroup => parameterGroup.Substring(1))
                .Select(TryParseUint)
                .Where(integer => integer.HasValue)
                .Select(integer => integer.Value)
                .Distinct()
                .Select(maskIndex => ParseMaskWindow(parameterTree, imageSourceIndex, (MaskIndex)maskIndex, nativeResolution))
                .ToImmutableArray();
        }

        /// <summary>
        /// Every field is read through the per-mask paths for this index. The shared resolution is
        /// attached so that positions can be related to it.
        /// </summary>
        private PrivacyMaskSettings ParseMaskWindow(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex, Resolution nativeResolution)
        {
            return new PrivacyMaskSettings(
                maskIndex,
                ParseName(parameterTree, imageSourceIndex, maskIndex),
                ParseIsEnabled(parameterTree, imageSourceIndex, maskIndex),
                ParseXPosition(parameterTree, imageSourceIndex, maskIndex),
                ParseYPosition(parameterTree, imageSourceIndex, maskIndex),
                ParseWidth(parameterTree, imageSourceIndex, maskIndex),
                ParseHeight(parameterTree, imageSourceIndex, maskIndex),
                nativeResolution);
        }

        /// <summary>
        /// Reads the comma-separated resolution list and keeps the entry with the most pixels. For
        /// example, 640x480,1920x1080 gives 1920x1080, with 2073600 against 307200 pixels. Entries
        /// that do not parse are dropped.
        /// </summary>
        private Resolution ParseNativeResolution(ParameterTree parameterTree)
        {
            var resolutionString = imageSettingsParser.ParseStringImageSetting(parameterTree, privacyMaskParameterPaths.GetResolutionParameterPath()).Value;
            var parsedResolution = resolutionString?.Split(ResolutionSeparator)
                .Select(ParseResolution)
                .Where(resolution => resolution != null)
                .MaxOrDefault((r1, r2) => r1.NumberOfPixels > r2.NumberOfPixels ? r1 : r2);
            // A missing resolution string gives null here and ends in ImageSettingsParseException,
            // so the whole group fails to parse.
            return parsedResolution ?? throw new ImageSettingsParseException("Could not parse native resolution");
        }

        private static Resolution ParseResolution(string resolutionString)
        {
            // The failed out value of TryParse, which is 0x0, is replaced by null so that the
            // Where filter above removes it.
            return Resolution.TryParse(resolutionString, out var resolution) ? resolution : (Resolution)null;
        }

        /// <summary>
        /// Returns null instead of throwing. For example, askWindows gives null and 2 gives 2.
        /// </summary>
        private static uint? TryParseUint(string integerString)
        {
            return uint.TryParse(integerString, out var integer) ? integer : default(uint?);
        }

        private StringImageSetting ParseName(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return imageSettingsParser.ParseUrlStringImageSetting(parameterTree, privacyMaskParameterPaths.GetNameParameterPath(imageSourceIndex, maskIndex));
        }

        private BoolImageSetting ParseIsEnabled(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return imageSettingsParser.ParseBoolImageSetting(parameterTree, privacyMaskParameterPaths.GetIsEnabledParameterPath(imageSourceIndex, maskIndex));
        }

        private IntegerImageSetting ParseXPosition(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return imageSettingsParser.ParseIntegerImageSetting(parameterTree, privacyMaskParameterPaths.GetXPositionParameterPath(imageSourceIndex, maskIndex));
        }

        private IntegerImageSetting ParseYPosition(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return imageSettingsParser.ParseIntegerImageSetting(parameterTree, privacyMaskParameterPaths.GetYPositionParameterPath(imageSourceIndex, maskIndex));
        }

        private IntegerImageSetting ParseWidth(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return imageSettingsParser.ParseIntegerImageSetting(parameterTree, privacyMaskParameterPaths.GetWidthParameterPath(imageSourceIndex, maskIndex));
        }

        private IntegerImageSetting ParseHeight(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return imageSettingsParser.ParseIntegerImageSetting(parameterTree, privacyMaskParameterPaths.GetHeightParameterPath(imageSourceIndex, maskIndex));
        }

        /// <summary>
        /// Falls back to DefaultNumberOfMaskWindows and logs a warning when the parsed setting has
        /// no value.
        /// </summary>
        private int ParseMaxNumberOfPrivacyMasks(ParameterTree parameterTree)
        {
            var maxNumberOfPrivacyMasksSetting = imageSettingsParser.ParseIntegerImageSetting(parameterTree, privacyMaskParameterPaths.GetMaxNumberOfPrivacyMasksParameterPath());
            if (maxNumberOfPrivacyMasksSetting.Value != null) {
                return maxNumberOfPrivacyMasksSetting.Value.Value;
            }

            Log.Warn($"Could not find max number of privacy masks parameter.");
            return DefaultNumberOfMaskWindows;
        }

        /// <summary>
        /// The flag is inverted. True at the Properties path gives false here, while false or a
        /// missing value gives true.
        /// </summary>
        private bool ParseIsSupported(ParameterTree parameterTree)
        {
            var isSupportedParameterPath = privacyMaskParameterPaths.GetIsPrivacyMaskSupportedThroughSeparateCgiParameterPath();
            var overlayPrivacyMask = imageSettingsParser.ParseBoolImageSetting(parameterTree, isSupportedParameterPath);
            var privacyMask = overlayPrivacyMask.Value;
            return privacyMask != true;
        }
    }
}
