/*
 * A value type for a width and height pair. It carries an aspect ratio derived from the two, an
 * optional native flag, and an optional forced quality that overrides the width-based high/low
 * split. Equality, hashing and the operators use only width and height. Two resolutions that
 * differ in IsNative, aspect ratio source or forced quality therefore count as equal in Distinct,
 * Contains and ==. Without forcing, a width from 1 to 640 is low and a width above 640 is high. A
 * zero or negative width is neither.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using static System.String;

namespace CameraCompanion.Media.StreamProfiles.Resolutions
{
    /// <summary>
    /// Represents each resolution which a device might support.
    /// </summary>
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public readonly struct Resolution : IEquatable<Resolution>
    {
        /// <summary>
        /// Compared against Width only, never Height, and inclusive on the low side: 640x480 is
        /// low, 800x600 is high.
        /// </summary>
        private const int LowResolutionLimit = 640;
        /// <summary>
        /// 1280 × 720 = 921600, so 1280x720 qualifies, while 1024x768 (786432 pixels) does not.
        /// </summary>
        private const int MultiStreamPixelCountThreshold = 921600; // 720p
        private const string ResolutionFormat = "{0}x{1}";
        private const string ResolutionAspectRatioFormat = "{0} ({1})";

        /// <summary>
        /// A default-initialized struct holds None here, so the width rule applies.
        /// </summary>
        private readonly ForcedQuality forcedQuality;

        /// <summary>
        /// IsNative stays null, which shows as "N/A" in the debugger display.
        /// </summary>
        public Resolution(int width, int height) : this(width, height, null, ForcedQuality.None)
        {
        }

        public Resolution(int width, int height, bool isNative): this(width, height, isNative, ForcedQuality.None)
        {
        }

        /// <summary>
        /// IsNative is true only when the derived aspect ratio is not Unknown and equals the given
        /// native ratio. Otherwise it is false, never null.
        /// </summary>
        public Resolution(int width, int height, AspectRatio nativeAspectRatio)
        {
            this.Width = width;
            this.Height = height;
            this.forcedQuality = ForcedQuality.None;

            this.AspectRatio = (AspectRatio)(width, height);
            this.IsNative = this.AspectRatio != AspectRatio.Unknown && this.AspectRatio == nativeAspectRatio;
        }

        /// <summary>
        /// Used by the factories below so that the forced quality is set while the size and
        /// IsNative flag are kept. The aspect ratio is always derived again from width and height.
        /// </summary>
        private Resolution(int width, int height, bool? isNative, ForcedQuality forcedQuality)
        {
            this.Width = width;
            this.Height = height;
            this.IsNative = isNative;
            this.forcedQuality = forcedQuality;
            this.AspectRatio = (AspectRatio)(width, height);
        }
        public AspectRatio AspectRatio { get; }

        public int PixelCount => Width * Height;

        public int Height { get; }

        public int Width { get; }
        public bool? IsNative { get; }

        public bool IsHighEnoughForMultiStream => this.PixelCount >= MultiStreamPixelCountThreshold;

        /// <summary>
        /// Any 0x0 value counts as unknown, whatever its native flag or forced quality, because
        /// equality ignores those fields.
        /// </summary>
        public bool IsUnknown => Equals(Unknown);

        /// <summary>
        /// Forcing takes priority over width. A 320x240 value made with CreateForcedHigh is high
        /// and not low.
        /// </summary>
        public bool IsHigh => forcedQuality == ForcedQuality.High || (forcedQuality == ForcedQuality.None && this.Width > LowResolutionLimit);

        /// <summary>
        /// The Width &gt; 0 check keeps Unknown (0x0) from being classed as low.
        /// </summary>
        public bool IsLow => forcedQuality == ForcedQuality.Low || (forcedQuality == ForcedQuality.None && this.Width > 0 && this.Width <= LowResolutionLimit);

        private string DebuggerDisplay
        {
            get
            {
                if (IsUnknown)
                {
                    return nameof(Resolution) + "=" + nameof(Unknown);
                }

                var isNativeAsString = IsNative.HasValue
                    ? IsNative.ToString()
                    : "N/A";

                string aspectRatioDebugString = AspectRatio.ToString();
                aspectRatioDebugString = IsNullOrEmpty(aspectRatioDebugString)
                    ? "N/A"
                    : aspectRatioDebugString;

                return $"{nameof(Resolution)}={this.Width}x{this.Height}, {nameof(IsNative)}={isNativeAsString}, {nameof(AspectRatio)}={aspectRatioDebugString}";
            }
        }

        /// <summary>
        /// A 0x0 size built through the width/height constructor, so IsNative is null and no
        /// quality is forced.
        /// </summary>
        public static Resolution Unknown { get; } = new Resolution(0, 0);

        public static bool operator ==(Resolution left, Resolution right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Resolution left, Resolution right)
        {
            return !(left == right);
        }

        public bool Equals(Resolution other)
        {
            return Width == other.Width && Height == other.Height;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Resolution))
            {
                return false;
            }

            var other = (Resolution) obj;
            return this.Equals(other);
        }

        /// <summary>
        /// Hashes the same two fields that Equals compares, keeping equal values in the same hash
        /// bucket. The unchecked block lets Height * 397 wrap instead of throwing on large heights.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (Height * 397) ^ Width;
            }
        }

        public override string ToString()
        {
            return Format(CultureInfo.InvariantCulture, ResolutionFormat, this.Width, this.Height);
        }

        /// <summary>
        /// Contains resolution as a string which is human readable e.g. contains the AspectRatio as a string.
        /// </summary>
        /// <returns>Description.</returns>
        public string ToDisplayString()
        {
            string aspectRatio = AspectRatio.ToString();
            // Falls back to plain "1920x1080" when the aspect ratio text is empty. Otherwise it
            // gives "1920x1080 (<ratio text>)", formatting itself through ToString.
            return IsNullOrEmpty(aspectRatio) ? ToString() : Format(CultureInfo.InvariantCulture, ResolutionAspectRatioFormat, this, aspectRatio);
        }

        /// <summary>
        /// The result compares equal to the input, since only the forced quality differs. A later
        /// Distinct may therefore keep either one, depending on which comes first.
        /// </summary>
        public static Resolution CreateForcedHigh(Resolution resolution) => new Resolution(resolution.Width, resolution.Height, resolution.IsNative, ForcedQuality.High);

        public static Resolution CreateForcedLow(Resolution resolution) => new Resolution(resolution.Width, resolution.Height, resolution.IsNative, ForcedQuality.Low);

        private enum ForcedQuality
        {
            None,
            High,
            Low
        }
    }
}
