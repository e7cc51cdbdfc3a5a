/*
 * An immutable pixel rectangle with value equality and a culture-independent text form.
 */
using System;
using System.Globalization;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    /// <summary>
    /// A privacy mask rectangle in pixels of the native resolution.
    /// </summary>
    internal sealed class MaskPosition : IEquatable<MaskPosition>
    {
        public MaskPosition(int x, int y, int width, int height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        public int X { get; }

        public int Y { get; }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// Two positions are equal only when all four values match; null is never equal.
        /// </summary>
        public bool Equals(MaskPosition other) =>
            other != null && this.X == other.X && this.Y == other.Y && this.Width == other.Width && this.Height == other.Height;

        public override bool Equals(object obj) => this.Equals(obj as MaskPosition);

        /// <summary>
        /// Combines the same four values that Equals compares, so equal positions hash alike.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(this.X, this.Y, this.Width, this.Height);

        /// <summary>
        /// Invariant culture keeps the format fixed in every locale; for example, x 10, y 20, width
        /// 300 and height 40 give "10,20 300x40".
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1} {2}x{3}", this.X, this.Y, this.Width, this.Height);
    }
}
