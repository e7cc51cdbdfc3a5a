/*
 * Maps an image source index to the VAPIX parameter names that hold the PTZ zoom and focus limits.
 * The parser uses the single-path methods, and GetAllParameterPaths lists all four so they can be
 * requested together.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using System.Collections.Generic;
    using System.Collections.Immutable;

    using Telvonex.Vapix.Param.ParameterDefinitions;
    using Telvonex.Vapix.Param.ParameterDefinitions.Path;

    using static Telvonex.Vapix.Parameters.PTZ.Limit;

    internal class PtzFocusAndZoomParameterPaths : IPtzFocusAndZoomParameterPaths
    {

        /// <summary>
        /// The order is max zoom, min zoom, max focus, min focus. The result is an immutable array
        /// of four strings.
        /// </summary>
        public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
        {
            return new List<string>
                { GetMaxZoomParameterPath(imageSourceIndex), GetMinZoomParameterPath(imageSourceIndex), GetMaxFocusParameterPath(imageSourceIndex), GetMinFocusParameterPath(imageSourceIndex)  }
                .ToImmutableArray();
        }

   
        public string GetMaxZoomParameterPath(ImageSourceIndex imageSourceIndex)
        {
            // The enum value is cast to int and shifted by one. For example, index value 0 reads
            // the names under L(1), and index value 1 reads those under L(2).
            return L((int)imageSourceIndex + 1).MaxZoom;
        }

        public string GetMinZoomParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return L((int)imageSourceIndex + 1).MinZoom;
        }

        public string GetMaxFocusParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return L((int)imageSourceIndex + 1).MaxFocus;
        }

        public string GetMinFocusParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return L((int)imageSourceIndex + 1).MinFocus;
        }
    }
}
