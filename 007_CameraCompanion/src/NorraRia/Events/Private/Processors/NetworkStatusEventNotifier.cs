/*
 * Turns "updated" device and agent events into network-status notifications. Process filters each
 * event by type and action and passes a match to a handler. The handler reads the current snapshot
 * from the event data, and the previous one when present. It pushes a notification only when the
 * network status differs between the two. All subscribers to NetworkStatusChanged get these
 * through one shared subject, and Dispose ends that stream.
 */
namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    using System;
    using global::NorraRia.Common;
    using global::NorraRia.Event;
    using global::NorraRia.Event.Agent;
    using global::NorraRia.Event.Device;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using CameraCompanion.NorraRia.Events.Notifications;
    using global::Common;
    using System.Reactive.Subjects;

    [SingleInstance]
    internal class NetworkStatusEventNotifier : INetworkStatusEventNotifier, IConnectEventProcessor
    { 
        /// <summary>
        /// Both handlers share this subject, so device and agent notifications arrive on one
        /// observable as different notification subclasses.
        /// </summary>
        private readonly Subject<NetworkStatusChangedNotificationBase> subject;

        public NetworkStatusEventNotifier()
        {
            subject = new Subject<NetworkStatusChangedNotificationBase>();
        }

        public IObservable<NetworkStatusChangedNotificationBase> NetworkStatusChanged => subject;

        public void Dispose()
        {
            subject?.Dispose();
        }

        /// <summary>
        /// Events of any other type, and device or agent events with an action other than
        /// "updated", fall through the switch and are dropped silently.
        /// </summary>
        public void Process(EventDto eventDto)
        {
            switch (eventDto)
            {
                case DeviceEventDto deviceEventDto when deviceEventDto.Action == "updated":
                    ProcessDeviceEvent(deviceEventDto);
                    break;
                case AgentEventDto agentEventDto when agentEventDto.Action == "updated":
                    ProcessAgentEvent(agentEventDto);
                    break;
            }
        }

        private void ProcessDeviceEvent(DeviceEventDto deviceEvent)
        {
            DeviceDataDto deviceDataDto;

            // Without a current snapshot there is nothing to compare or report, so the event is
            // logged and ignored.
            if (deviceEvent.Data.TryGetCurrent(out var deviceDataRootDto))
            {
                deviceDataDto = deviceDataRootDto.Device;
            }
            else
            {
                Log.Warn($"EventTrace - Could not get current data from event {deviceEvent}");
                return;
            }

            Log.Debug($"EventTrace - Processing event for {deviceDataDto.SerialNumber}");

            DeviceDataDto previousState = null;
            if (deviceEvent.Data.TryGetPrevious(out var previousStateData))
            {
                previousState = previousStateData.Device;
            }

            // With the null-conditional chain, a missing previous snapshot compares against null,
            // so a device's first event with a non-null status counts as a change. An unchanged
            // status, such as online to online, sends nothing.
            if (deviceDataDto.NetworkStatus != previousStateData?.Device?.NetworkStatus)
            {
                Log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Connection status changed for {0}. {1} -> {2}", deviceDataDto.SerialNumber, previousState?.NetworkStatus, deviceDataDto.NetworkStatus));
                // OnNext calls subscribers synchronously on this thread, so a slow or throwing
                // subscriber holds up or breaks event processing.
                subject.OnNext(new DeviceNetworkStatusChangedNotification((SerialNumber)deviceDataDto.SerialNumber, deviceDataDto.Id, deviceDataDto.NetworkStatus));
            }
        }

        private void ProcessAgentEvent(AgentEventDto agentEvent)
        {
            AgentDataDto agentDataDto;

            if (agentEvent.Data.TryGetCurrent(out var agentDataRootDto))
            {
                agentDataDto = agentDataRootDto.CommunicationAgent;
            }
            else
            {
                Log.Warn($"EventTrace - Could not get current data from event {agentEvent}");
                return;
            }

            Log.Debug($"EventTrace - Processing event for agent with id: {agentDataDto.Id}");

            AgentDataDto previousState = null;
            if (agentEvent.Data.TryGetPrevious(out var previousStateData))
            {
                previousState = previousStateData.CommunicationAgent;
            }

            // As with devices, a missing previous agent snapshot counts as a change whenever the
            // current status is not null.
            if (agentDataDto.NetworkStatus != previousStateData?.CommunicationAgent?.NetworkStatus)
            {
                Log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Connection status changed for agent {0}. {1} -> {2}", agentDataDto.Id, previousState?.NetworkStatus, agentDataDto.NetworkStatus));
                subject.OnNext(new AgentNetworkStatusChangedNotification(agentDataDto.Id, agentDataDto.NetworkStatus));
            }
        }
    }
}
