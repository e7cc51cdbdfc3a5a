/*
 * Turns an incoming Connect metadata event into the event list view model for its type. Each type
 * has its own injected provider delegate. TryCreateEventViewModel picks a provider by switching on
 * the event type, and each chosen provider gets a parameter object built by CreateEventParameters
 * from the event's camera, site and timestamp fields. Types without a case, Unknown among them,
 * produce no view model and a false result.
 */
using System;

using CameraCompanion.NorraRia.Events.Notifications;


namespace CameraCompanion.EventList.EventViewModels
{
    internal class EventViewModelFactory : IEventViewModelFactory
    {
        /// <summary>
        /// Each delegate takes the shared parameters and returns a view model of one concrete type;
        /// the factory keeps no reference to what it returns.
        /// </summary>
        private readonly Func<EventViewModelParameters, VmdEventViewModel> vmdEventViewModelProvider;
        private readonly Func<EventViewModelParameters, FenceGuardEventViewModel> fenceGuardEventViewModelProvider;
        private readonly Func<EventViewModelParameters, LoiteringGuardEventViewModel> loiteringGuardEventViewModelProvider;
        private readonly Func<EventViewModelParameters, MotionGuardEventViewModel> motionGuardEventViewModelProvider;
        private readonly Func<EventViewModelParameters, CallAnsweredEventViewModel> callAnsweredEventViewModelProvider;
        private readonly Func<EventViewModelParameters, CallMissedEventViewModel> callMissedEventViewModelProvider;
        private readonly Func<EventViewModelParameters, DoorOpenedEventViewModel> doorOpenedEventViewModelProvider;
        private readonly Func<EventViewModelParameters, IOEventViewModel> ioEventViewModelProvider;
        private readonly Func<EventViewModelParameters, ObjectAnalyticsEventViewModel> objectAnalyticsEventViewModelProvider;

        /// <summary>
        /// Arguments bind by position. The object analytics provider comes before the I/O provider
        /// in this list, unlike the field order, so callers must follow this parameter list.
        /// </summary>
        public EventViewModelFactory(
            Func<EventViewModelParameters, VmdEventViewModel> vmdEventViewModelProvider,
            Func<EventViewModelParameters, FenceGuardEventViewModel> fenceGuardEventViewModelProvider,
            Func<EventViewModelParameters, LoiteringGuardEventViewModel> loiteringGuardEventViewModelProvider,
            Func<EventViewModelParameters, MotionGuardEventViewModel> motionGuardEventViewModelProvider,
            Func<EventViewModelParameters, CallAnsweredEventViewModel> callAnsweredEventViewModelProvider,
            Func<EventViewModelParameters, CallMissedEventViewModel> callMissedEventViewModelProvider,
            Func<EventViewModelParameters, DoorOpenedEventViewModel> doorOpenedEventViewModelProvider,
            Func<EventViewModelParameters, ObjectAnalyticsEventViewModel> objectAnalyticsEventViewModelProvider,
            Func<EventViewModelParameters, IOEventViewModel> ioEventViewModelProvider)
        {
            this.vmdEventViewModelProvider = vmdEventViewModelProvider;
            this.fenceGuardEventViewModelProvider = fenceGuardEventViewModelProvider;
            this.loiteringGuardEventViewModelProvider = loiteringGuardEventViewModelProvider;
            this.motionGuardEventViewModelProvider = motionGuardEventViewModelProvider;
            this.callAnsweredEventViewModelProvider = callAnsweredEventViewModelProvider;
            this.callMissedEventViewModelProvider = callMissedEventViewModelProvider;
            this.doorOpenedEventViewModelProvider = doorOpenedEventViewModelProvider;
            this.objectAnalyticsEventViewModelProvider = objectAnalyticsEventViewModelProvider;
            this.ioEventViewModelProvider = ioEventViewModelProvider;
        }

        public bool TryCreateEventViewModel(ConnectMetadataEvent metadataEventParameters, out IEventViewModel eventViewModel)
        {
            // Only the chosen case builds parameters and calls its provider. For example, a
            // CallMissed event calls only the call-missed provider, produces a
            // CallMissedEventViewModel, and the method returns true.
            IEventViewModel? viewModel = metadataEventParameters.Type switch
            {
                MetadataEventType.Vmd => vmdEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.FenceGuard => fenceGuardEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.LoiteringGuard => loiteringGuardEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.MotionGuard => motionGuardEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.ObjectAnalytics => objectAnalyticsEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.CallAnswered => callAnsweredEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.CallMissed => callMissedEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.DoorOpened => doorOpenedEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.IOEvent => ioEventViewModelProvider.Invoke(CreateEventParameters(metadataEventParameters)),
                MetadataEventType.Unknown => null,
                _ => null
            };
            // On a false result the out value is null even though its declared type is not
            // nullable, so callers can rely on it only after a true result.
            eventViewModel = viewModel;
            return viewModel != null;
        }

        /// <summary>
        /// Builds a new Site from the event's site name, site id and organization id for each view
        /// model; the other four values are copied from the event unchanged.
        /// </summary>
        private static EventViewModelParameters CreateEventParameters(ConnectMetadataEvent metadataEvent)
        {
            var site = new Sites.Site(metadataEvent.SiteName, metadataEvent.SiteId, metadataEvent.OrganizationId);
            return new EventViewModelParameters(metadataEvent.SerialNumber, metadataEvent.VideoSourceIndex, metadataEvent.Name, site, metadataEvent.Timestamp);
        }
    }
}
