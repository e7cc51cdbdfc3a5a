/*
 * Builds the camera parameter paths for the day-and-night settings of one image source. There is a
 * fixed-camera path and a PTZ-camera path for both the IR cut filter and the night threshold.
 * GetAllParameterPaths collects all four so that both variants can be requested at once, and the
 * parser later picks between them.
 */
using Telvonex.Vapix.Param.ParameterDefinitions;
using Telvonex.Vapix.Parameters;
using System.Collections.Generic;
using System.Collections.Immutable;
using static System.FormattableString;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
   internal class DayAndNightParameterPaths : IDayAndNightParameterPaths
   {
      public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
      {
         // Both camera variants are listed whatever the camera is. A path the device lacks is
         // handled later by the parser's IsSupported fallback.
         var parameterPaths = new List<string>()
         {
            GetFixedCamerasIrCutFilterParameterPath(imageSourceIndex),
            GetPtzCamerasIrCutFilterParameterPath(imageSourceIndex),
            GetFixedCamerasNightThresholdParameterPath(imageSourceIndex),
            GetPtzCamerasNightThresholdParameterPath(imageSourceIndex),
         };

         return ImmutableArray.ToImmutableArray(parameterPaths);
      }

      public string GetFixedCamerasIrCutFilterParameterPath(ImageSourceIndex imageSourceIndex) =>
         ImageSource.I((int)imageSourceIndex).DayNight.IrCutFilter;

      /// <summary>
      /// PTZ.Various.V takes the index plus one while ImageSource.I takes it unchanged, so image
      /// source 0 maps to V(1).
      /// </summary>
      public string GetPtzCamerasIrCutFilterParameterPath(ImageSourceIndex imageSourceIndex) =>
         PTZ.Various.V((int)imageSourceIndex + 1).IrCutFilter;

      public string GetFixedCamerasNightThresholdParameterPath(ImageSourceIndex imageSourceIndex) =>
         ImageSource.I((int)imageSourceIndex).DayNight.ShiftLevel;

      /// <summary>
      /// Built as an interpolated string under the invariant culture, so the formatted index in the
      /// path does not depend on the user's locale.
      /// </summary>
      public string GetPtzCamerasNightThresholdParameterPath(ImageSourceIndex imageSourceIndex) =>
         Invariant($"ImageSource.I{imageSourceIndex}.Sensor.DayNightShiftLevel");
   }
}
