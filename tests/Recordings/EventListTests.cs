/*
 * Checks that EventListService asks the cloud for the current site's events, keeps only those
 * whose device is in the session, and groups them into days, newest first. The builder wires the
 * service so that each step depends on the one before it. The cloud answers only for the site that
 * the site service hands out. The converter turns each EventDto into a ConnectMetadataEvent keyed
 * by its source id. The device service says which serial is in session. The factory gives each
 * kept event a view model that exposes only its Timestamp.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Utility;
using CameraCompanion.Devices;
using CameraCompanion.EventList;
using CameraCompanion.EventList.EventViewModels;
using CameraCompanion.EventList.Private;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Event;
using Common.Mediating;
using NorraRia.Event;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// The event list: the cloud's latest metadata events of the current site, of the devices in
    /// the session, grouped by day.
    /// </summary>
    public class EventListTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc);
        private readonly Site site = new Site("Office", "site-1", "org-1");

        [Fact]
        public async Task CurrentSitesEventsOfSessionDevicesComeByDay()
        {
            // Three events: ACCC8E5E0003 at 09:00 and at 22:00 the day before, and ACCC8E5E0004 at
            // 08:00. Only ACCC8E5E0003 is in session, so the 08:00 event must drop out, and the
            // other two land on different days.
            var service = this.EventListService(
                new[] { Event(Day.AddHours(9), "ACCC8E5E0003"), Event(Day.AddHours(8), "ACCC8E5E0004"), Event(Day.AddHours(-2), "ACCC8E5E0003") },
                inSession: "ACCC8E5E0003");

            var days = await service.GetLatestMetadataEventsAsync(CancellationToken.None);

            // Days come newest first, and Day.AddHours(-2) counts under the previous date.
            Assert.Equal(new[] { Day, Day.AddDays(-1) }, days.Select(d => d.Date));
            Assert.Equal(new[] { Day.AddHours(9) }, days[0].Events.Select(e => e.Timestamp));
            Assert.Equal(new[] { Day.AddHours(-2) }, days[1].Events.Select(e => e.Timestamp));
        }

        private EventListService EventListService(EventDto[] events, string inSession)
        {
            // For any other site the cloud answers an empty list, so events appear only if the
            // service asks with the site the site service returned.
            var cloud = Double<IEventClientWrapper>.Answering((name, args) =>
                Task.FromResult<IImmutableList<EventDto>>(args[0] == this.site ? events.ToImmutableList() : ImmutableList<EventDto>.Empty));
            var sites = Double<ISiteService>.Answering((name, args) =>
            {
                // The site is written into the first argument, the out slot of the site lookup,
                // and true reports that a current site exists.
                args[0] = this.site;
                return true;
            });
            // The converter's reading of the event's JSON is not this test's: the device rides in
            // the event's source id.
            var converter = Double<IEventDtoConverter>.Answering((name, args) => ((IEnumerable<EventDto>)args[0])
                .Select(e => new ConnectMetadataEvent((global::Common.SerialNumber)e.SourceEventId, 0, "Camera", "Office", "site-1", MetadataEventType.Vmd, e.Timestamp, "org-1"))
                .ToImmutableList());
            // No event counts as already seen.
            var seen = Double<ISeenEventsRepository>.Answering((name, args) => false);
            var factory = Double<IEventViewModelFactory>.Answering((name, args) =>
            {
                var metadataEvent = (ConnectMetadataEvent)args[0];
                // The view model answers only its Timestamp getter and null for every other
                // member, which is all the day grouping is checked against.
                args[1] = Double<IEventViewModel>.Answering((member, _) => member == "get_Timestamp" ? metadataEvent.Timestamp : null);
                return true;
            });
            // True only for the serial passed as inSession, so every other device's events are
            // filtered out.
            var devices = Double<IDeviceService>.Answering((name, args) => (string)(global::Common.SerialNumber)args[0] == inSession);
            var mediator = Double<IMediator>.Answering((name, args) => null);
            var midnight = Double<IMidnightNotifier>.Answering((name, args) => null);
            // Real EventDayViewModel instances build the days; their mediator and midnight
            // notifier answer null to every call.
            return new EventListService(cloud, sites, Double<IMetadataEventNotifier>.Answering((name, args) => null), converter, seen,
                parameters => new EventDayViewModel(parameters, mediator, midnight), factory, devices);
        }

        /// <summary>
        /// The serial number goes in the position the converter reads back as SourceEventId;
        /// created time and timestamp are the same.
        /// </summary>
        private static EventDto Event(DateTime timestamp, string serialNumber) =>
            new EventDto("created", "metadataEvent", timestamp, "1", null, null, "org-1", timestamp, "metadataEvent", serialNumber, null);
    }
}
