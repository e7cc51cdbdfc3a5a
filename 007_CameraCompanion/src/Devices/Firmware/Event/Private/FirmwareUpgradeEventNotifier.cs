/*
 * Turns connect events into firmware upgrade notifications. Process keeps only firmware upgrade
 * events whose current data can be read, and pushes one notification per event through a subject
 * that FirmwareUpgradeEvent exposes. The class is registered as a single instance, so every
 * subscriber shares one stream.
 */
namespace CameraCompanion.Devices.Firmware.Event.Private
{
    using System;
    using System.Reactive.Subjects;
    using CameraCompanion.NorraRia.Events.Private;
    using global::NorraRia.Event;
    using global::NorraRia.Event.Firmware;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    internal class FirmwareUpgradeEventNotifier : IFirmwareUpgradeEventNotifier, IConnectEventProcessor
    {
        private readonly Subject<FirmwareUpgradeEventNotification> subject;

        public FirmwareUpgradeEventNotifier()
        {
            this.subject = new Subject<FirmwareUpgradeEventNotification>();
        }

        /// <summary>
        /// The subject replays nothing, so subscribers see only notifications raised after they
        /// subscribe.
        /// </summary>
        public IObservable<IFirmwareUpgradeEventNotification> FirmwareUpgradeEvent => this.subject;

        public void Dispose()
        {
            this.subject.Dispose();
        }

        public void Process(EventDto eventDto)
        {
            var firmwareEventParser = eventDto as FirmwareUpgradeEventDto;
            if (firmwareEventParser == null)
            {
                return;
            }

            FirmwareUpgradeDataRootDto upgradeData;
            // When the current data cannot be read, nothing is published and a warning is logged
            // instead.
            if (firmwareEventParser.Data.TryGetCurrent(out upgradeData))
            {
                Log.Debug($"EventTrace - Processing firmware upgrade event for {upgradeData.FirmwareInstall}");
                var installData = upgradeData.FirmwareInstall;
                this.subject.OnNext(new FirmwareUpgradeEventNotification(installData.Device.Id, installData.State, installData.StateChangeTime));
                return;
            }

            Log.Warn($"EventTrace - Could not get current data from event {eventDto}");
        }
    }
}
