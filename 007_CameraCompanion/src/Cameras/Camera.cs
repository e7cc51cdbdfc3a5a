/*
 * Identifies one video source of a device by serial number and source index. Equality and hashing
 * rest on the camera id alone.
 */
using System;
using Common;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// One video source of a device; cameras are equal when their ids are.
    /// </summary>
    public partial class Camera : IEquatable<Camera>
    {
        /// <summary>
        /// Derives the id from the serial number's string form and the source index through
        /// CameraId.NewId.
        /// </summary>
        public Camera(SerialNumber serialNumber, uint videoSourceIndex)
            : this(CameraId.NewId((string)serialNumber, videoSourceIndex), serialNumber, videoSourceIndex)
        {
        }

        public Camera(CameraId id, SerialNumber serialNumber, uint videoSourceIndex)
        {
            Id = id;
            SerialNumber = serialNumber;
            VideoSourceIndex = videoSourceIndex;
        }

        public CameraId Id { get; }

        public SerialNumber SerialNumber { get; }

        public uint VideoSourceIndex { get; }

        /// <summary>
        /// Only Id is compared, so the serial number and index passed to the second constructor
        /// must agree with the id it gets; nothing here checks that.
        /// </summary>
        public bool Equals(Camera other) => other != null && Id == other.Id;

        public override bool Equals(object obj) => Equals(obj as Camera);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Id.ToString();
    }
}
