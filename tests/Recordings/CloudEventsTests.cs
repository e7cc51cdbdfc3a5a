/*
 * Runs the whole program through a ProgramSession logged in with one camera, has the service emit
 * device events for that camera, and reads them back through the program's services. Each test
 * gets a fresh temporary data folder that is deleted afterwards, and the Track collection keeps
 * these tests from running in parallel with the others in it. Navigation and the midnight notifier
 * are replaced by doubles that answer every call with null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CameraCompanion.Common.Utility;
using CameraCompanion.EventList;
using CameraCompanion.EventList.Navigation;
using CameraCompanion.EventList.Private;
using CameraCompanion.Wrappers.Connect.CloudStorage;
using Tests.Sites;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// What a camera of the site sends the cloud: its events reach the program's event list, and
    /// while the camera stores to the cloud, each motion that starts is a recording there.
    /// </summary>
    [Collection("Track")]
    public sealed class CloudEventsTests : IAsyncLifetime
    {
        private const string Serial = "ACCC8E000001";
        /// <summary>
        /// The motion topic both tests send on, with Active set to 1 for a start and 0 for an end.
        /// </summary>
        private const string MotionTopic = "[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/VMD/Camera1ProfileANY";
        /// <summary>
        /// A fixed UTC instant; the assertions compare its local time because the event list shows
        /// local times.
        /// </summary>
        private static readonly DateTime Motion = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc);
        private readonly string dataFolder = Directory.CreateTempSubdirectory("events").FullName;
        private readonly CancellationToken ct = CancellationToken.None;
        private ProgramSession session;

        /// <summary>A site whose session holds a camera that the cloud knows.</summary>
        public async Task InitializeAsync()
        {
            // The main window's navigation, which an event's view model leads to, is WPF's; the
            // day's midnight notifier listens to Windows' clock.
            session = await ProgramSession.StartAsync(dataFolder, replace: b =>
            {
                b.RegisterInstance(Double<IWorkspaceNavigatorService>.Answering((name, args) => null));
                b.RegisterInstance(Double<IMidnightNotifier>.Answering((name, args) => null));
            });
            // Logs in with a device under this serial, so events the service sends for Serial
            // belong to a device the program knows.
            await session.LogInWithDeviceAsync(Serial, "Gate", "192.0.2.10");
        }

        public async Task DisposeAsync()
        {
            await session.DisposeAsync();
            Directory.Delete(dataFolder, true);
        }

        [Fact]
        public async Task AMotionEventACameraSendsIsListedForItsDay()
        {
            await session.Service.SendDeviceEventAsync(Serial, MotionTopic, Motion, new Dictionary<string, string> { ["Active"] = "1" });

            var days = await session.Resolve<IEventListService>().GetLatestMetadataEventsAsync(ct);

            var day = Assert.Single(days);
            // The day is the local date of the event, which can differ from its UTC date.
            Assert.Equal(Motion.ToLocalTime().Date, day.Date);
            var listed = Assert.Single(day.Events);
            Assert.Equal((MetadataEventType.Vmd, Motion.ToLocalTime()), (listed.EventType, listed.Timestamp));
        }

        [Fact]
        public async Task EachMotionThatStartsWhileTheCameraStoresToTheCloudIsARecording()
        {
            var cloudStorage = session.Resolve<ICloudStorageClientWrapper>();
            var serial = (global::Common.SerialNumber)Serial;
            // This motion start comes an hour before cloud storage is activated, so it is not a
            // recording, and the earliest recording right after activation is null.
            await session.Service.SendDeviceEventAsync(Serial, MotionTopic, Motion.AddHours(-1), new Dictionary<string, string> { ["Active"] = "1" });
            Assert.True(await cloudStorage.ActivateCloudStorageAsync(serial, "Record motion", ct));
            Assert.True((await cloudStorage.TryGetEarliestRecordingAsync(serial, "Record motion", ct)).TryGetResult(out var none));
            Assert.Null(none);

            // A start, an end thirty seconds later, then a start five minutes in: two starts give
            // two recordings, the earliest at Motion.
            foreach (var (time, active) in new[] { (Motion, "1"), (Motion.AddSeconds(30), "0"), (Motion.AddMinutes(5), "1") })
            {
                await session.Service.SendDeviceEventAsync(Serial, MotionTopic, time, new Dictionary<string, string> { ["Active"] = active });
            }

            Assert.True((await cloudStorage.GetNumberOfRecordingsAsync(serial, "Record motion", ct)).TryGetResult(out var count));
            Assert.True((await cloudStorage.TryGetEarliestRecordingAsync(serial, "Record motion", ct)).TryGetResult(out var earliest));
            Assert.Equal((2, Motion.ToLocalTime()), (count, earliest));
        }
    }
}
