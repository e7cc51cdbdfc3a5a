/*
 * Turns a camera parameter tree into DayAndNightSettings for one image source. Each setting is
 * first read through the fixed-camera path. Only when that result reports IsSupported false is it
 * read again through the PTZ-camera path. When both variants exist the fixed-camera value wins;
 * when neither does, the unsupported PTZ result is what comes back.
 */
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
   internal class DayAndNightSettingsParser : IImageSettingsGroupParser<DayAndNightSettings>
   {
      private readonly IImageSettingsParser imageSettingsParser;
      private readonly IDayAndNightParameterPaths parameterPaths;

      public DayAndNightSettingsParser(IImageSettingsParser imageSettingsParser, IDayAndNightParameterPaths parameterPaths)
      {
         this.imageSettingsParser = imageSettingsParser;
         this.parameterPaths = parameterPaths;
      }

      public DayAndNightSettings Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, IGroupInfoCache groupInfoCache)
      {
         // The tree is checked up front because both helpers below read from it.
         Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameterTree);

         return new DayAndNightSettings(
            ircutFilter: ParseIrCutFilter(parameterTree, imageSourceIndex),
            nightThreshold: ParseNightThreshold(parameterTree, imageSourceIndex));
      }

      private EnumImageSetting ParseIrCutFilter(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
      {
         var irCutFilterSetting = imageSettingsParser.ParseEnumImageSetting(
             parameterTree, parameterPaths.GetFixedCamerasIrCutFilterParameterPath(imageSourceIndex));

         // This is the PTZ fallback. Its result is returned without a further IsSupported check,
         // so an unsupported outcome is passed on to the caller as is.
         if (!irCutFilterSetting.IsSupported)
         {
            return imageSettingsParser.ParseEnumImageSetting(
              parameterTree, parameterPaths.GetPtzCamerasIrCutFilterParameterPath(imageSourceIndex));
         }

         return irCutFilterSetting;
      }

      private IntegerImageSetting ParseNightThreshold(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex)
      {
         var nightThresholdSetting = imageSettingsParser.ParseIntegerImageSetting(
            parameterTree, parameterPaths.GetFixedCamerasNightThresholdParameterPath(imageSourceIndex));

         // Same fixed-then-PTZ order as the IR cut filter, using the integer parser instead of the
         // enum parser.
         if (!nightThresholdSetting.IsSupported)
         {
            return imageSettingsParser.ParseIntegerImageSetting(
              parameterTree, parameterPaths.GetPtzCamerasNightThresholdParameterPath(imageSourceIndex));
         }

         return nightThresholdSetting;
      }
   }
}
