/*
 * Persisted window geometry and state, serialized as XML under a WindowProperties element, with
 * State held as text that WindowStateConverter understands.
 */
using System;
using System.Windows;
using System.Xml.Serialization;

namespace CameraCompanion.Common.UI.ConsistentDialogs
{
    [Serializable]
    [XmlRoot("WindowProperties")]
    public class WindowPropertiesSerializable
    {
        public WindowPropertiesSerializable()
        {
            //Sets initial WindowState to maximized if the settings file is missing or corrupt
            State = WindowStateConverter.ToStringFromWindowState(WindowState.Maximized);
            // NaN marks a value as unset, and the dialog and window base classes respond by
            // computing a centred default layout.
            Height = double.NaN;
            Width = double.NaN;
            Left = double.NaN;
            Top = double.NaN;
        }

        [XmlElement("State")]
        public string State { get; set; }

        [XmlElement("Top")]
        public double Top { get; set; }

        [XmlElement("Left")]
        public double Left { get; set; }

        [XmlElement("Height")]
        public double Height { get; set; }

        [XmlElement("Width")]
        public double Width { get; set; }
    }
}
