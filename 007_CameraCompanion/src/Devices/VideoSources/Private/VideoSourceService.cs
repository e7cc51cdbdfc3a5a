/*
 * Keeps an in-memory map from device serial number to that device's immutable list of video
 * sources. Session device notifications add and remove whole entries. Video source events replace
 * a device's list with a rebuilt copy. One lock object serializes every read and write, so a
 * lookup never sees a half-applied change. Name lookups match a camera's serial number and video
 * source index against this map.
 */
namespace CameraCompanion.Devices.VideoSources.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using CameraCompanion.NorraRia.Events;
    using CameraCompanion.NorraRia.Events.Notifications;
    using CameraCompanion.Cameras;
    using CameraCompanion.Session;
    using CameraCompanion.Session.Notifications;
    using global::Common;

    [SingleInstance]
    internal class VideoSourceService : IVideoSourceService
    {
        private readonly IDisposable observableSessionDeviceNotifierSubscription;
        private readonly IDisposable observableVideoSourceSubscription;

        /// <summary>
        /// Each value is an immutable list that is replaced, never mutated. Readers holding an old
        /// list are unaffected by later updates.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, IImmutableList<VideoSourceModel>> serialToVideoSourcesDictionary = new ConcurrentDictionary<SerialNumber, IImmutableList<VideoSourceModel>>();
        /// <summary>
        /// Guards read-modify-write sequences such as find-then-TryUpdate, which the concurrent
        /// dictionary alone would not make atomic.
        /// </summary>
        private readonly object serialToVideoSourcesDictionaryAccess = new object();

        public VideoSourceService(ISessionDeviceNotifier sessionDeviceNotifier, IVideoSourceEventNotifier videoSourceEventNotifier)
        {
            this.observableSessionDeviceNotifierSubscription = sessionDeviceNotifier.SessionDeviceChanged.Subscribe(this.HandleSessionDeviceChanges);
            this.observableVideoSourceSubscription = videoSourceEventNotifier.VideoSourceEvent.Subscribe(this.OnVideoSourceChanged);
        }

        public void Dispose()
        {
            this.observableSessionDeviceNotifierSubscription.Dispose();
            this.observableVideoSourceSubscription.Dispose();
        }

        /// <summary>
        /// The returned list is a snapshot. Later changes swap in a new list rather than altering
        /// this one.
        /// </summary>
        public bool TryGetVideoSourcesForDevice(SerialNumber serialNumber, out IImmutableList<VideoSourceModel> videoSources)
        {
            lock (this.serialToVideoSourcesDictionaryAccess)
            {
                return this.serialToVideoSourcesDictionary.TryGetValue(serialNumber, out videoSources);
            }
        }

        public bool TryGetName(Camera camera, out string name)
        {
            lock (this.serialToVideoSourcesDictionaryAccess)
            {
                if (!this.serialToVideoSourcesDictionary.TryGetValue(camera.SerialNumber, out var videoSources))
                {
                    name = null;
                    return false;
                }

                // Returns null when no source has the camera's index. SingleOrDefault throws if
                // two sources share that index.
                name = videoSources.Where(vs => vs.Index == camera.VideoSourceIndex).Select(vs => vs.Name).SingleOrDefault();
                return name != null;
            }
        }

        private void HandleSessionDeviceChanges(SessionDeviceNotification notification)
        {
            lock (this.serialToVideoSourcesDictionaryAccess)
            {
                switch (notification)
                {
                    case SessionDeviceAddingNotification sessionDeviceAddingNotification:
                        // TryAdd keeps an existing entry, so a second adding notification for the
                        // same serial number does not replace its video sources.
                        this.serialToVideoSourcesDictionary.TryAdd(sessionDeviceAddingNotification.StartSessionDevice.SerialNumber, sessionDeviceAddingNotification.StartSessionDevice.VideoSources);
                        break;
                    case SessionDeviceRemovedNotification sessionDeviceRemovedNotification:
                        // Notification types other than adding and removed fall through with no
                        // change.
                        this.serialToVideoSourcesDictionary.TryRemove(sessionDeviceRemovedNotification.SerialNumber, out _);
                        break;
                }
            }
        }

        private void OnVideoSourceChanged(VideoSourceEventNotification notification)
        {
            lock (this.serialToVideoSourcesDictionaryAccess)
            {
                switch (notification.Action)
                {
                    // Created only logs. Cached lists change only on session add or remove,
                    // Updated, and Deleted.
                    case VideoSourceEventAction.Created:
                        Log.Info($"Video source created. {notification}");
                        break;
                    case VideoSourceEventAction.Updated:
                        Log.Info($"Video source updated. {notification}");
                        if (!this.TryFindVideoSource(notification.VideoSourceId, out var videoSource, out var deviceWithVideoSources))
                        {
                            Log.Warn($"Local version of updated video source not found! Video source id:{notification.VideoSourceId}.");
                            return;
                        }

                        // The renamed source is removed and a copy is appended, so it moves to the
                        // end of the list. Its Index is kept, so index lookups still find it.
                        var videoSourcesToUpdate = deviceWithVideoSources.Value.Where(v => v.Id != notification.VideoSourceId)
                            .Append(CreateModel(videoSource, notification.Name))
                            .ToImmutableList();
                        // TryUpdate succeeds only if the stored list is still the one
                        // TryFindVideoSource read. Writers in this class hold the same lock, so
                        // that holds here.
                        if (!this.serialToVideoSourcesDictionary.TryUpdate(deviceWithVideoSources.Key, videoSourcesToUpdate, deviceWithVideoSources.Value))
                        {
                            Log.Warn($"Update video source failed! Tried to update key {deviceWithVideoSources.Key} with video sources (id) {string.Join(", ", videoSourcesToUpdate.Select(vs => vs.Id))}");
                            return;
                        }

                        break;
                    case VideoSourceEventAction.Deleted:
                        Log.Info($"Video source deleted. {notification}");
                        if (!this.TryFindVideoSource(notification.VideoSourceId, out var videoSourceToDelete, out deviceWithVideoSources))
                        {
                            Log.Warn($"Local version of deleted video source not found! Video source id:{notification.VideoSourceId}.");
                            return;
                        }

                        // Removing the last source leaves an empty list under the serial number
                        // rather than removing the key.
                        var videoSourcesAfterDelete = deviceWithVideoSources.Value.Where(v => v.Id != videoSourceToDelete.Id).ToImmutableList();
                        if (!this.serialToVideoSourcesDictionary.TryUpdate(deviceWithVideoSources.Key, videoSourcesAfterDelete, deviceWithVideoSources.Value))
                        {
                            Log.Warn($"Delete video source failed! Tried to update key {deviceWithVideoSources.Key} with video sources (id) {string.Join(", ", videoSourcesAfterDelete.Select(vs => vs.Id))}");
                            return;
                        }

                        break;
                    default:
                        Log.Warn($"Argument out of range: {notification.Action}.");
                        break;
                }
            }
        }

        /// <summary>
        /// Searches all devices and takes the first list that contains the id. It must run under
        /// the lock so that the pair it returns is still current for TryUpdate.
        /// </summary>
        private bool TryFindVideoSource(string videoSourceId, out VideoSourceModel videoSource, out KeyValuePair<SerialNumber, IImmutableList<VideoSourceModel>> deviceWithVideoSources)
        {
            deviceWithVideoSources = this.serialToVideoSourcesDictionary.FirstOrDefault(kvp => kvp.Value.Any(vs => vs.Id == videoSourceId));
            // If no device matches, the default pair has a null Value, and the null-conditional
            // operator makes videoSource null.
            videoSource = deviceWithVideoSources.Value?.FirstOrDefault(v => v.Id == videoSourceId);

            return videoSource != null;
        }

        private static VideoSourceModel CreateModel(VideoSourceModel referenceVideoSource, string name)
        {
            // Copies the id, Arn, device id and index unchanged, and replaces only the name.
            return new VideoSourceModel(referenceVideoSource.Id, referenceVideoSource.Arn, name, referenceVideoSource.DeviceId, referenceVideoSource.Index);
        }
    }
}
