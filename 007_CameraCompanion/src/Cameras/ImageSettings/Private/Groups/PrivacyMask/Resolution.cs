/*
 * Width and height pair, parsed from text such as 1920x1080, with a pixel count used to choose the
 * largest resolution.
 */
using System;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class Resolution
    {
        private const char WidthHeightSeparator = 'x';

        internal Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int NumberOfPixels => Width * Height;

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The text is accepted only when splitting on x gives exactly two integer parts. For
        /// example, 1920x1080 gives 1920 and 1080, while 1920x1080x2 is rejected.
        /// </summary>
        public static bool TryParse(string resolutionString, out Resolution resolution)
        {
            var widthAndHeight = resolutionString.Split(WidthHeightSeparator);
            if (widthAndHeight.Length == 2)
            {
                if (int.TryParse(widthAndHeight[default], out var width) && int.TryParse(widthAndHeight[1], out var height))
                {
                    resolution = new Resolution(width, height);
                    return true;
                }
            }
            // On failure the out value is a 0x0 Resolution rather than null, so callers must check
            // the return value.
            resolution = new Resolution(default, default);
            return false;
        }
    }
}
