using System;
using System.Globalization;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// Identifies a camera, that is one video source of a device: the same serial number and
    /// video source index always give the same id. The default value is <see cref="None"/>.
    /// </summary>
    public readonly struct CameraId : IEquatable<CameraId>
    {
        private readonly string id;

        /// <summary>
        /// Takes back an id from the text <see cref="ToString"/> gave.
        /// </summary>
        public CameraId(string id)
        {
            this.id = string.IsNullOrEmpty(id) ? null : id;
        }

        public static CameraId None => default;

        public static CameraId NewId(string serialNumber, uint videoSourceIndex)
        {
            return new CameraId(string.Format(CultureInfo.InvariantCulture, "{0}:{1}", serialNumber, videoSourceIndex));
        }

        public static bool operator ==(CameraId left, CameraId right) => left.Equals(right);

        public static bool operator !=(CameraId left, CameraId right) => !left.Equals(right);

        public bool Equals(CameraId other) => string.Equals(id, other.id, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is CameraId other && Equals(other);

        public override int GetHashCode() => id == null ? 0 : StringComparer.Ordinal.GetHashCode(id);

        public override string ToString() => id ?? string.Empty;
    }
}
