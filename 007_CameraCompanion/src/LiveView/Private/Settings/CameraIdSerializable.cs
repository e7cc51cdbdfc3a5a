/*
 * Keeps a camera id as a string XML attribute and rebuilds a CameraId from it when read.
 */
using System;
using System.Xml.Serialization;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.Private.Settings
{
    /// <summary>
    /// Stored form of a camera id; empty means no camera.
    /// </summary>
    [Serializable]
    public sealed class CameraIdSerializable
    {
        /// <summary>
        /// XmlSerializer needs this constructor; Id stays null, which reads as CameraId.None.
        /// </summary>
        public CameraIdSerializable()
        {
        }

        public CameraIdSerializable(CameraId cameraId)
        {
            this.Id = cameraId.ToString();
        }

        [XmlAttribute("Id")]
        public string Id { get; set; }

        [XmlIgnore]
        public CameraId CameraId => string.IsNullOrEmpty(this.Id) ? CameraId.None : new CameraId(this.Id);
    }
}
