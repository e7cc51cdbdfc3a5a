/*
 * Maps each overlay setting to its camera parameter path. Paths for text enable, text string, date
 * enable, clock enable and background color are built from Parameters.Image.I with the image
 * source index cast to int. The custom date and time switches and formats use single image-level
 * paths that take no index. GetAllParameterPaths returns all nine paths in the order that
 * OverlaySettingsParser passes settings to the OverlaySettings constructor.
 */
using System.Collections.Immutable;
using System.Collections.Generic;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal class OverlayParameterPaths : IOverlayParameterPaths
    {
        public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
        {
            // The list is copied into an ImmutableArray, so callers can't add or remove entries.
            return new List<string>
            {
                GetShowTextParameterPath(imageSourceIndex),
                GetOverlayTextParameterPath(imageSourceIndex),
                GetShowDateParameterPath(imageSourceIndex),
                GetCustomDateFormatEnabledParameterPath(),
                GetCustomTimeFormatEnabledParameterPath(),
                GetDateFormatParameterPath(),
                GetShowTimeParameterPath(imageSourceIndex),
                GetTimeFormatParameterPath(),
                GetBackgroundColorParameterPath(imageSourceIndex)
            }.ToImmutableArray();
        }

        public string GetShowTextParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Text.TextEnabled;
        }

        public string GetOverlayTextParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Text.String;
        }

        public string GetShowDateParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Text.DateEnabled;
        }

        /// <summary>
        /// This path and the other three without an index parameter are the same for every image
        /// source, so each image source reads and writes the same parameter.
        /// </summary>
        public string GetCustomDateFormatEnabledParameterPath()
        {
            return Parameters.Image.OwnDateFormatEnabled;
        }

        public string GetCustomTimeFormatEnabledParameterPath()
        {
            return Parameters.Image.OwnTimeFormatEnabled;
        }

        public string GetDateFormatParameterPath()
        {
            return Parameters.Image.OwnDateFormat;
        }

        public string GetShowTimeParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Text.ClockEnabled;
        }

        public string GetTimeFormatParameterPath()
        {
            return Parameters.Image.OwnTimeFormat;
        }

        public string GetBackgroundColorParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Text.BGColor;
        }

    }
}
