/*
 * Turns virtual input metadata events into port state publications. ProcessEvent accepts only an
 * exact topic match, reads the port number from the event source and the active flag from its
 * data, and publishes the pair with the camera serial number. A failure at either step logs a
 * warning and drops the event.
 */
using System;
using System.Globalization;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.IOPorts;
using CameraCompanion.Metadata.Private;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.VirtualInputStateNotification.Private
{
    internal class VirtualInputEventProcessor(IVirtualInputStatePublisher virtualInputStatePublisher) : IMetaDataEventProcessor
    {
        private const string VirtualInputEventTopic = "tns1:Device/tnsaxis:IO/VirtualInput";
        private const string PortKey = "port";
        private const string PortStateKey = "active";
        private const string InactiveState = "0";
        private const string ActiveState = "1";
        private readonly IVirtualInputStatePublisher virtualInputStatePublisher = virtualInputStatePublisher;

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            RequiresNotNull(metadataEvent);

            // Unlike the recording and storage processors, this is an exact ordinal comparison, so
            // a topic with extra segments is ignored.
            if (!metadataEvent.Topic.Equals(VirtualInputEventTopic, StringComparison.Ordinal))
            {
                return;
            }

            var serialNumber = metadataEvent.SerialNumber;

            if (!TryParsePort(metadataEvent, out var port))
            {
                Log.Warn($"Failed to parse virtual input port from {serialNumber}.");
                return;
            }

            if (!TryParsePortState(metadataEvent, out var portState))
            {
                Log.Warn($"Failed to parse virtual input port state for port {port} on {serialNumber}");
                return;
            }

            virtualInputStatePublisher.Publish(serialNumber, port, portState);
        }

        private static bool TryParsePort(MetadataEvent metadataEvent, out uint port)
        {
            // The out value must be assigned even when the source lookup fails and uint.TryParse
            // is skipped.
            port = 0;
            // Invariant integer parsing allows surrounding whitespace and a sign, so " 3 " gives
            // 3, while "-1" or "abc" fail.
            return metadataEvent.TryParseSourceValue(PortKey, out var portStringValue) &&
                   uint.TryParse(portStringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out port);
        }

        private static bool TryParsePortState(MetadataEvent metadataEvent, out PortState state)
        {
            if (!metadataEvent.TryParseDataValue(PortStateKey, out var stateValueString))
            {
                Log.Warn($"Failed to find port state value in metadata for: {metadataEvent.SerialNumber}.");
                state = PortState.Unknown;
                return false;
            }

            // A value other than "0" or "1" comes back as Unknown and is treated as a failure, so
            // a bad state logs a warning here and again in ProcessEvent.
            state = ParsePortState(stateValueString);
            if (state == PortState.Unknown)
            {
                Log.Warn($"Failed to parse virtual input port state for: {metadataEvent.SerialNumber}.");
                return false;
            }

            return true;
        }

        private static PortState ParsePortState(string stateStringValue)
        {
            return stateStringValue switch
            {
                InactiveState => PortState.Inactive,
                ActiveState => PortState.Active,
                _ => PortState.Unknown,
            };
        }
    }
}
