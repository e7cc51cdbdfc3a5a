/*
 * Builds the focus-and-zoom settings group from the optics positions cached in the group info, not
 * from the parameter tree. Zoom and focus become integer settings from 0 to 100 named azoom and
 * afocus, and autofocus becomes a boolean setting. All three are marked available only when
 * positions were cached. Positions are multiplied by 100 here, the reverse of the division
 * OpticsService applies when sending afocus or azoom.
 */
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using JetBrains.Annotations;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.OpticsSetup
{
    internal class OpticsSetupSettingsParser : IImageSettingsGroupParser<FocusAndZoomSettings>
    {
        private static readonly int MaxFocusAndZoomValue = OpticsClientParameters.ScaleValue;
        private const int MinFocusAndZoomValue = 0;

        public FocusAndZoomSettings Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex,
                                          IGroupInfoCache groupInfoCache)
        {
            // May be null; the zoom and focus values then become null and all three settings are
            // unavailable.
            Telvonex.Vapix.Optics.OpticsSetupPositions opticsSetupPositions =
                groupInfoCache.GetInfo<FocusAndZoomGroupInfo>().OpticsSetupPositions;

            return new FocusAndZoomSettings(GetZoomSetting(opticsSetupPositions),
                                            GetFocusSetting(opticsSetupPositions),
                                            GetAutofocusSetting(opticsSetupPositions));
        }

        private static IntegerImageSetting GetZoomSetting([CanBeNull] Telvonex.Vapix.Optics.OpticsSetupPositions opticsSetupPositions)
        {
            return new IntegerImageSetting(opticsSetupPositions != null, "azoom", ScaleAndConvertToInt(opticsSetupPositions?.Zoom), 
              MinFocusAndZoomValue, MaxFocusAndZoomValue);
        }

        private static int? ScaleAndConvertToInt(float? value)
        {
            float scaleValue = MaxFocusAndZoomValue;
            // The float-to-int cast truncates toward zero: 0.257 gives 25.7 and then 25, and a
            // null position stays null.
            return (int?) (value * scaleValue);
        }

        private static IntegerImageSetting GetFocusSetting(Telvonex.Vapix.Optics.OpticsSetupPositions opticsSetupPositions)
        {
            return new IntegerImageSetting(opticsSetupPositions != null, "afocus", ScaleAndConvertToInt(opticsSetupPositions?.Focus), 
                                          MinFocusAndZoomValue, MaxFocusAndZoomValue);
        }

        private static BoolImageSetting GetAutofocusSetting([CanBeNull] Telvonex.Vapix.Optics.OpticsSetupPositions opticsSetupPositions)
        {
            return new BoolImageSetting(opticsSetupPositions != null, "autofocus");
        }
    }
}
