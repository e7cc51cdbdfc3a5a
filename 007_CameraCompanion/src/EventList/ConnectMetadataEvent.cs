/*
 * Holds the fixed details of one camera metadata event: serial number and video source, event name
 * and type, site, organization and time. All values are set once in the constructor and only read
 * afterwards.
 */
using System;
using System.Globalization;
using NorraRia = CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.EventList
{
    internal class ConnectMetadataEvent
    {
        public ConnectMetadataEvent(
            global::Common.SerialNumber serialNumber,
            uint videoSourceIndex,
            string name,
            string siteName,
            string siteId,
            MetadataEventType type,
            DateTime timestamp,
            string organizationId)
        {
            SerialNumber = serialNumber;
            Name = name;
            SiteName = siteName;
            SiteId = siteId;
            VideoSourceIndex = videoSourceIndex;
            Type = type;
            Timestamp = timestamp;
            OrganizationId = organizationId;
        }

        public global::Common.SerialNumber SerialNumber { get; }

        public string Name { get; }

        public uint VideoSourceIndex { get; }

        public MetadataEventType Type { get; }

        public DateTime Timestamp { get; }

        public string SiteName { get; }

        public string SiteId { get; }

        public string OrganizationId { get; }

        /// <summary>
        /// Uses the invariant culture so the timestamp text does not vary with the user's locale;
        /// site, organization and video source index are left out.
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "[Type: {0}. Serial: {1}. Name: {2}. Time: {3}]", Type, SerialNumber, Name, Timestamp);
    }
}
