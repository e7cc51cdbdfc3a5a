/*
 * Records telemetry events on disk while offline and sends them once the app is online again. Each
 * Save method builds a TrackData with its own fields plus a UTC timestamp and stores it in the
 * file repository under a telemetry label. Start subscribes to session notifications: on each
 * session start outside offline mode, SendTelemetryAsync runs on the thread pool, passes every
 * stored record to Track.Event and then clears the store. The stored timestamp keeps the time an
 * event happened, since sending can take place much later.
 */
namespace CameraCompanion.OfflineMode.Private.OfflineTelemetry
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using ApplicationStartup.Services;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using global::Common.Telemetry;
    using CameraCompanion.OfflineMode.OfflineTelemetry;
    using OfflineSites.Persistance.Measuring;
    using Session;
    using Session.Notifications;
    using static global::Common.Telemetry.Track;
    using static CameraCompanion.Telemetry.TrackDataExtensions;
    using static CameraCompanion.OfflineMode.OfflineTelemetry.TrackDataExtensions;
    using static global::Common.Telemetry.TelemetryCategory;

    internal class OfflineTelemetryService : IOfflineTelemetryService, IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// The quoted literal separators keep the output the same in every culture; the trailing Z
        /// is accurate only because every caller converts to UTC first.
        /// </summary>
        private const string TimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'";
        private readonly IOfflineTrackDataFileRepository offlineTrackDataFileRepository;
        private readonly ISessionNotifier sessionNotifier;
        private readonly IOfflineState offlineState;
        /// <summary>
        /// Assigned by Start and null until then, which is why Dispose uses the null-conditional
        /// call.
        /// </summary>
        private IDisposable sessionStartedSubscription;

        public OfflineTelemetryService(IOfflineTrackDataFileRepository offlineTrackDataFileRepository, ISessionNotifier sessionNotifier, IOfflineState offlineState)
        {
            this.offlineTrackDataFileRepository = offlineTrackDataFileRepository;
            this.sessionNotifier = sessionNotifier;
            this.offlineState = offlineState;
        }

        public void Start()
        {
            this.sessionStartedSubscription = this.sessionNotifier.SessionChanged
                .Where(s => s.SessionNotificationType == SessionNotificationType.Started)
                .Subscribe(_ =>
                {
                    // The flag is checked on each notification; in offline mode nothing is sent
                    // and records keep building up in the store.
                    if (!this.offlineState.IsOfflineMode)
                    {
                        // Sending runs on the thread pool, so the notification callback returns at
                        // once.
                        Task.Run(this.SendTelemetryAsync).FailOnFaulted();
                    }
                });
        }

        public void Dispose()
        {
            this.sessionStartedSubscription?.Dispose();
        }

        public async Task SendTelemetryAsync()
        {
            // The repository's records are copied into a List so ForEach can send them one after
            // another, synchronously.
            var offlineTrackData = new List<OfflineTrackData>(await this.offlineTrackDataFileRepository.GetTrackDataAsync());
            offlineTrackData.ForEach(this.SendTelemetry);
            // The store is cleared only after every record has been passed to Track.Event; if a
            // send throws, clearing is skipped and the records stay for the next session start.
            await this.offlineTrackDataFileRepository.ClearTrackDataAsync();
        }

        public async Task SaveEnterOfflineSiteAsync()
        {
            var trackData = TrackData.Create().AddIsEnterOfflineSite(true).AddOfflineTimeStamp(DateTime.Now.ToUniversalTime().ToString(TimeFormat, CultureInfo.InvariantCulture));
            await this.offlineTrackDataFileRepository.SaveTrackDataAsync(new OfflineTrackData(trackData, TelemetryLabel.EnterOfflineUsage));
        }

        public async Task SaveRestartOfflineAsync()
        {
            var trackData = TrackData.Create().AddIsRestartOffline(true).AddOfflineTimeStamp(DateTime.Now.ToUniversalTime().ToString(TimeFormat, CultureInfo.InvariantCulture));
            await this.offlineTrackDataFileRepository.SaveTrackDataAsync(new OfflineTrackData(trackData, TelemetryLabel.RestartOfflineUsage));
        }

        public async Task SaveAccessResultsAsync(List<DeviceAccessibility> deviceAccessibilities)
        {
            // All three counts come from one list. For example, IncorrectPassword, Inaccessible,
            // Inaccessible and one other status give 1 invalid credential, 4 devices connected and
            // 2 inaccessible. DevicesConnected counts every entry, whatever its status.
            var trackData = TrackData.Create()
                .AddNumberOfInvalidCredentials((uint)deviceAccessibilities.Count(d => d == DeviceAccessibility.IncorrectPassword))
                .AddDevicesConnected((uint)deviceAccessibilities.Count)
                .AddNumberOfInaccessibleDevices((uint)deviceAccessibilities.Count(d => d == DeviceAccessibility.Inaccessible))
                .AddOfflineTimeStamp(DateTime.Now.ToUniversalTime().ToString(TimeFormat, CultureInfo.InvariantCulture));

            await this.offlineTrackDataFileRepository.SaveTrackDataAsync(new OfflineTrackData(trackData, TelemetryLabel.OfflineAccessResult));
        }

        /// <summary>
        /// OfflineExceptionService calls this just before it ends the process. exception.ToString()
        /// stores the type, message and stack trace, inner exceptions included.
        /// </summary>
        public async Task SaveExceptionAsync(string typeOfException, string version, Exception exception)
        {
            Parameter.RequiresNotNull(exception);
            Parameter.RequiresNotNullOrWhiteSpace(version);
            Parameter.RequiresNotNullOrWhiteSpace(typeOfException);

            var trackData = TrackData.Create()
                .AddStackTrace(exception.ToString())
                .AddVersion(version)
                .AddTypeOfException(typeOfException)
                .AddOfflineTimeStamp(DateTime.Now.ToUniversalTime().ToString(TimeFormat, CultureInfo.InvariantCulture));

            await this.offlineTrackDataFileRepository.SaveTrackDataAsync(new OfflineTrackData(trackData, TelemetryLabel.ExceptionOccurred));
        }

        private void SendTelemetry(OfflineTrackData offlineTrackData)
        {
            // The record is sent with the label and data it was saved with, so the offline
            // timestamp travels inside the data.
            Event(CameraCompanion, offlineTrackData.Label, offlineTrackData.TrackData);
        }
    }
}
