/*
 * XML-serializable holder for the GUIDs of features already shown, written under a
 * ShownFeatureGuids root with the list in a GUIDs element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    [Serializable]
    [XmlRoot("ShownFeatureGuids")]
    public class ShownFeatureGuidsSerializable
    {
        public ShownFeatureGuidsSerializable()
        {
            ShownFeatureGuids = new List<string>();
        }

        [XmlArray("GUIDs")]
        public List<string> ShownFeatureGuids { get; }
    }
}
