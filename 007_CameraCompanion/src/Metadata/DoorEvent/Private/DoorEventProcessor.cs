/*
 * Reads relay trigger metadata events, takes a port number from the event source and an active or
 * inactive state from the event data, and forwards both, with the device serial number, to the
 * door event publisher. An event with any other topic is ignored without logging. A missing or
 * unparsable port or state is logged as a warning and the event is dropped, so the publisher only
 * receives Active or Inactive states.
 */
using CameraCompanion.Metadata.Private;
using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;
using System.Linq;
using CameraCompanion.Devices.IOPorts;
using CameraCompanion.Metadata.DoorEvent;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Metadata.DoorEvent.Private
{
    internal class DoorEventProcessor : IMetaDataEventProcessor
    {
        private const string RelayTokenKey = "RelayToken";
        private const string LogicalStateKey = "LogicalState";
        private readonly IDoorEventStatePublisher doorEventStatePublisher;

        public DoorEventProcessor(IDoorEventStatePublisher doorEventStatePublisher)
        {
            this.doorEventStatePublisher = doorEventStatePublisher;
        }

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            metadataEvent.RequiresNotNull();

            // The comparison is ordinal and exact, so topics that only start with this value or
            // differ in case are skipped.
            if (!metadataEvent.Topic.Equals("tns1:Device/Trigger/Relay", StringComparison.Ordinal))
            {
                return;
            }

            var serialNumber = metadataEvent.SerialNumber;

            if (!TryParsePort(metadataEvent, out uint port))
            {
                Warn($"Failed to parse virtual input port from {serialNumber}.");
                return;
            }

            // Parse the port state of the event.
            if (!TryParsePortState(metadataEvent, out PortState state))
            {
                Warn($"Failed to parse virtual input port state for port {port} on {serialNumber}");
                return;
            }

            doorEventStatePublisher.Publish(serialNumber, port, state);
        }

        private static bool TryParsePort(MetadataEvent metadataEvent, out uint port)
        {
            // This default survives only when the relay token is missing; on a failed parse,
            // uint.TryParse overwrites the out value with 0.
            port = 1;
            // Get port/token from the event.
            if (!metadataEvent.TryParseSourceValue(RelayTokenKey, out var token))
            {
                return false;
            }

            var parsed = uint.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out port);

            // A token of 2 therefore yields port 3.
            if (parsed)
            {
                // Add one to port number since port 1 is used by the
                // virtual input
                port += 1;
            }

            return parsed;
        }

        private static bool TryParsePortState(MetadataEvent metadataEvent, out PortState state)
        {
            if (!metadataEvent.TryParseDataValue(LogicalStateKey, out var portStateTxt))
            {
                Warn($"Failed to find logical state value in metadata for: {metadataEvent.SerialNumber}.");
                state = PortState.Unknown;
                return false;
            }

            // The comparison is case-sensitive, so Active with a capital letter falls to the
            // default branch. A failure here logs its own warning before ProcessEvent logs a
            // second one.
            switch (portStateTxt)
            {
                case "inactive":
                    state = PortState.Inactive;
                    return true;
                case "active":
                    state = PortState.Active;
                    return true;
                default:
                    state = PortState.Unknown;
                    Warn($"Failed to parse virtual input port state for: {metadataEvent.SerialNumber}.");
                    return false;
            }
        }
    }
}
