/*
 * Immutable bundle of the values each event view model is built from: the camera serial number,
 * video source index, event name, site and timestamp.
 */
using System;

using Common;

using CameraCompanion.Sites;


namespace CameraCompanion.EventList.EventViewModels
{
    internal class EventViewModelParameters
    {
        /// <summary>
        /// Stores the arguments as given, with no checks; the index is unsigned, so it cannot be
        /// negative.
        /// </summary>
        public EventViewModelParameters(SerialNumber serialNumber, uint videoSourceIndex, string name, Site site, DateTime timestamp)
        {
            SerialNumber = serialNumber;
            VideoSourceIndex = videoSourceIndex;
            Name = name;
            Site = site;
            Timestamp = timestamp;
        }

        public SerialNumber SerialNumber { get; }
        public uint VideoSourceIndex { get; }
        public string Name { get; }
        public Site Site { get; }
        public DateTime Timestamp { get; }
    }
}
