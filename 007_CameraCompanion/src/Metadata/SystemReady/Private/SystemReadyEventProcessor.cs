/*
 * Picks SystemReady status events out of a device's metadata stream and reports that device as
 * ready or not ready to the system-ready mediator.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Metadata.Private;

namespace CameraCompanion.Metadata.SystemReady.Private
{
    [SingleInstance]
    internal class SystemReadyEventProcessor : IMetaDataEventProcessor
    {
        private const string SystemReadyEventTopic = "tns1:Device/tnsaxis:Status/SystemReady";
        private const string ReadyKey = "ready";
        private const string Ready = "1";

        private readonly ISystemReadyMediator systemReadyMediator;

        public SystemReadyEventProcessor(ISystemReadyMediator systemReadyMediator)
        {
            this.systemReadyMediator = systemReadyMediator;
        }

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            Parameter.RequiresNotNull(metadataEvent);

            // Substring match, so any topic containing the SystemReady path passes.
            if (!metadataEvent.Topic.Contains(SystemReadyEventTopic))
            {
                return;
            }

            // A SystemReady event without a ready value only logs a warning; no notification is
            // sent.
            if (!metadataEvent.TryParseDataValue(ReadyKey, out var ready))
            {
                Log.Warn($"Failed to parse ready value from device: {metadataEvent.SerialNumber}");
                return;
            }

            // Only the exact value "1" reports ready; any other value, such as "0", reports not
            // ready.
            systemReadyMediator.NotifySystemReadyChanged(metadataEvent.SerialNumber, ready.Equals(Ready, StringComparison.Ordinal));
        }
    }
}
