/*
 * Represents a width-to-height ratio reduced to lowest terms, with the all-zero default standing
 * for an unknown ratio. Values can come from the constructor, a tuple conversion, or text in "w:h"
 * or "WxH" form, and every path goes through the constructor, so reduction and validation happen
 * in one place. Equality and hashing compare the reduced pair, so 1920x1080 and 1280x720 are
 * equal. Ordering compares the numeric quotient. ToString writes the "w:h" form that Parse reads
 * back.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace CameraCompanion.Media.StreamProfiles
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public readonly struct AspectRatio : IEquatable<AspectRatio>, IComparable<AspectRatio>
    {
        private const char AspectRatioSeparator = ':';

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int w;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int h;

        public AspectRatio(int w, int h)
        {
            // The pair (0, 0) yields Unknown without reduction. Any other pair with a component
            // below 1 throws, so a negative value or a single zero is never stored. Otherwise the
            // pair is reduced, e.g. 1920x1080 by its common factor 120 to 16:9.
            var (a, b) = (w, h) == (0, 0)
                ? (0, 0)
                : w < 1 || h < 1
                    ? throw new ArgumentException("Must be greater than zero")
                    : CalculateAspectRatio(w, h);

            this.w = a;
            this.h = b;
        }

        public static AspectRatio Unknown => default;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => this == default ? "Unknown" : ToString();

        public static implicit operator AspectRatio((int X, int Y) tuple) => FromValueTuple(tuple);

        public static bool operator ==(AspectRatio left, AspectRatio right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(AspectRatio left, AspectRatio right)
        {
            return !left.Equals(right);
        }

        public static bool operator <(AspectRatio left, AspectRatio right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(AspectRatio left, AspectRatio right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(AspectRatio left, AspectRatio right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(AspectRatio left, AspectRatio right)
        {
            return left.CompareTo(right) >= 0;
        }

        public static AspectRatio FromValueTuple(ValueTuple<int, int> tuple) => new AspectRatio(tuple.Item1, tuple.Item2);

        public void Deconstruct(out int valueW, out int valueH)
        {
            valueW = w;
            valueH = h;
        }

        public static AspectRatio Parse(string aspectRatio)
        {
            return FromString(aspectRatio, AspectRatioSeparator);
        }

        public static AspectRatio FromResolutionString(string aspectRatio)
        {
            return FromString(aspectRatio, 'x');
        }

        /// <summary>
        /// Compares the width/height quotients in reverse, so a wider ratio is less than a narrower
        /// one: 16:9 (1.78) against 4:3 (1.33) gives -1. Only quotients closer than double.Epsilon,
        /// in practice equal ones, give 0.
        /// </summary>
        public int CompareTo(AspectRatio other)
        {
            var thisRatio = (double)w / h;
            var otherRatio = (double)other.w / other.h;

            if (Math.Abs(thisRatio - otherRatio) < double.Epsilon)
            {
                return 0;
            }

            return otherRatio.CompareTo(thisRatio);
        }

        public override string ToString()
        {
            // Unknown prints as an empty string, which Parse turns back into Unknown.
            return this == default ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", w, AspectRatioSeparator, h);
        }

        public bool Equals(AspectRatio other)
        {
            return w == other.w && h == other.h;
        }

        public override bool Equals(object obj)
        {
            return obj is AspectRatio && Equals((AspectRatio)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (w * 397) ^ h;
            }
        }

        private static (int W, int H) CalculateAspectRatio(int w, int h)
        {
            // Euclid's algorithm. Both inputs are at least 1 here because the constructor rejects
            // anything smaller before calling.
            int GreatestCommonFactor(int x, int y)
            {
                while (y != 0)
                {
                    var temp = y;
                    y = x % y;
                    x = temp;
                }

                return x;
            }

            var gcd = GreatestCommonFactor(w, h);

            w /= gcd;
            h /= gcd;

            // Two reduced results are renamed: 8:5 (e.g. 1280x800, factor 160) becomes 16:10, and
            // 168:95 (e.g. 1344x760, factor 8) becomes 16:9.
            return (w, h) switch
            {
                (8, 5) => (16, 10),
                (168, 95) => (16, 9),
                _ => (w, h)
            };
        }

        private static AspectRatio FromString(string resolution, char separator)
        {
            // Returns Unknown for blank text, a missing separator or non-numeric parts, and
            // ignores any parts after the second. Numeric but invalid text such as "0:9" reaches
            // the constructor and throws instead.
            if (string.IsNullOrWhiteSpace(resolution) == false)
            {
                var parts = resolution.Split(separator);
                if (parts.Length > 1 &&
                    int.TryParse(parts[0], out var w) &&
                    int.TryParse(parts[1], out var h))
                {
                    return new AspectRatio(w, h);
                }
            }

            return Unknown;
        }
    }
}
