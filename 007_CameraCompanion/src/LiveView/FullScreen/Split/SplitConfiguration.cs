using System;
using System.Collections.Generic;
using System.Linq;
using Common.Settings;
using System.Xml.Serialization;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    /// <summary>
    /// Class to store serialized settings in.
    /// </summary>
    [Serializable]
    [XmlRoot("FullScreenSettings")]
    public class SplitConfiguration
    {
        /// <summary>
        /// Used by serialization service.
        /// </summary>
        public SplitConfiguration()
        {
        }

        /// <summary>
        /// Configure saved layout.
        /// </summary>
        /// <param name="cameraIds">The saved cameras</param>
        /// <param name="rows">Number of rows</param>
        /// <param name="columns">Numbers of columns</param>
        public SplitConfiguration(IEnumerable<CameraId> cameraIds, uint rows, uint columns)
        {
            // Rows and columns are stored exactly as given. Nothing here validates them or checks
            // them against the number of cameras.
            this.Rows = rows;
            this.Columns = columns;
            // Ids are stored as strings so the list can be written to XML. The ordering of
            // cameraIds is kept.
            this.CameraIds = new SerializableList<string>();
            this.CameraIds.List.AddRange(cameraIds.Select(id => id.ToString()));
        }

        /// <summary>
        /// The exact rows in the current split layout.
        /// </summary>
        [XmlElement("Rows")]
        public uint Rows { get; set; }

        /// <summary>
        /// The exact columns in the current split layout.
        /// </summary>
        [XmlElement("Columns")]
        public uint Columns { get; set; }

        /// <summary>
        /// The camera ids for the saved split view layouts.
        /// </summary>
        public SerializableList<string> CameraIds { get; set; }
    }
}
