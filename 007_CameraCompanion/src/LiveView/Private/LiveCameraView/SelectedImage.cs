/*
 * XML-serializable record of one camera's chosen image index, stored as the attributes CameraId
 * and ImageIndex.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    [Serializable]
    public sealed class SelectedImage
    {
        [XmlAttribute("CameraId")]
        public string CameraId { get; set; }

        [XmlAttribute("ImageIndex")]
        public uint ImageIndex { get; set; }
    }
}
