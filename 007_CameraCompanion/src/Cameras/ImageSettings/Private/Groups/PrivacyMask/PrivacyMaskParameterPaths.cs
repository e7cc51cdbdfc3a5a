/*
 * Builds the device parameter paths that the privacy-mask settings are read from. The paths are
 * produced by the Telvonex.Vapix.Parameters path builders, so this file holds no path text of its
 * own. Paths under Image are chosen per image source, and per-mask paths also per mask index.
 * Paths under Properties are the same for every source. GetAllParameterPaths gathers the set that
 * must be fetched so that the parser, which asks the same getters again, finds every value it
 * reads.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class PrivacyMaskParameterPaths : IPrivacyMaskParameterPaths, IImageSettingsParameterPaths
    {
        /// <summary>
        /// Returns the color, resolution, maximum-count and support paths, then six per-mask fields
        /// in their M_All form, so one fetch covers every mask window under the source. The result
        /// is an immutable array, so callers cannot change it.
        /// </summary>
        public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
        {
            return new List<string>
            {
                GetColorParameterPath(imageSourceIndex),
                GetResolutionParameterPath(),
                GetMaxNumberOfPrivacyMasksParameterPath(),
                GetIsPrivacyMaskSupportedThroughSeparateCgiParameterPath(),
                Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M_All.Enabled,
                Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M_All.Name,
                Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M_All.Width,
                Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M_All.Height,
                Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M_All.XPos,
                Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M_All.YPos
            }.ToImmutableArray();
        }

        /// <summary>
        /// Color belongs to the MaskWindows group as a whole, so only the image source is needed
        /// and not a mask index.
        /// </summary>
        public string GetColorParameterPath(ImageSourceIndex imageSourceIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.Color;
        }

        /// <summary>
        /// This property path takes no image source index. The parser reads from it a
        /// comma-separated list of resolutions.
        /// </summary>
        public string GetResolutionParameterPath()
        {
            return Parameters.Properties.Image.Resolution;
        }

        public string GetNameParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M((int)maskIndex).Name;
        }

        public string GetIsEnabledParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M((int)maskIndex).Enabled;
        }

        public string GetXPositionParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M((int)maskIndex).XPos;
        }

        public string GetYPositionParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M((int)maskIndex).YPos;
        }

        public string GetWidthParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M((int)maskIndex).Width;
        }

        public string GetHeightParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            return Parameters.Image.I((int)imageSourceIndex).Overlay.MaskWindows.M((int)maskIndex).Height;
        }

        /// <summary>
        /// Read through ParseMaxNumberOfPrivacyMasks, which falls back to 3 when the value is
        /// missing.
        /// </summary>
        public string GetMaxNumberOfPrivacyMasksParameterPath()
        {
            return Parameters.Properties.PrivacyMask.MaxNbrOfPrivacyMasks;
        }

        /// <summary>
        /// ParseIsSupported treats a true value at this path as meaning the feature is not
        /// supported here, so this path is read in inverted form.
        /// </summary>
        public string GetIsPrivacyMaskSupportedThroughSeparateCgiParameterPath()
        {
            return Parameters.Properties.PrivacyMask.PrivacyMask;
        }
    }
}
