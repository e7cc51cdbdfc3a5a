/*
 * Builds the camera parameter paths for the exposure settings of one image source. Every path
 * comes from the sensor section under ImageSource.I, using the index unchanged; there is no PTZ
 * variant as in the day-and-night paths. GetAllParameterPaths gathers the eight paths so they can
 * be requested together.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
   internal class ExposureParameterPaths : IExposureParameterPaths
   {
      public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
      {
         // Eight paths, one per exposure setting, all for the same image source index and all from
         // the getters below.
         List<string> parameterPaths = new List<string>
         { 
            GetFlickerControlParameterPath(imageSourceIndex),
            GetBlurNoiseTradeOffParameterPath(imageSourceIndex),
            GetMaxShutterParameterPath(imageSourceIndex),
            GetMaxGainParameterPath(imageSourceIndex),
            GetExposureLevelParameterPath(imageSourceIndex),
            GetWideDynamicRangeParameterPath(imageSourceIndex),
            GetDynamicContrastEnabledParameterPath(imageSourceIndex),
            GetDynamicContrastLevelParameterPath(imageSourceIndex),
         };

         return parameterPaths.ToImmutableArray();
      }

      /// <summary>
      /// Flicker control is read from the sensor's Exposure parameter, not from a parameter named
      /// after flicker.
      /// </summary>
      public string GetFlickerControlParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.Exposure;

      public string GetBlurNoiseTradeOffParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.ExposurePriorityNormal;

      public string GetMaxShutterParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.MaxExposureTime;

      public string GetMaxGainParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.MaxGain;

      public string GetExposureLevelParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.ExposureValue;

      /// <summary>
      /// The WDR parameter is parsed as an enum setting. The exposure view model provider later
      /// converts it into a bool setting before wrapping it.
      /// </summary>
      public string GetWideDynamicRangeParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.WDR;

      public string GetDynamicContrastEnabledParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.DynamicContrastEnabled;

      public string GetDynamicContrastLevelParameterPath(ImageSourceIndex imageSourceIndex)
         => ImageSource.I((int)imageSourceIndex).Sensor.DynamicContrastLevel;
   }
}
