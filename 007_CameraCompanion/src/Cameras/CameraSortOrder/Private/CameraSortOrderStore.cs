/*
 * Keeps the camera display order as an in-memory snapshot of camera ids. The order is persisted as
 * a list of strings in the camera order setting and announced through CameraSortOrderChanges. When
 * session devices finish loading, or a removal notification carries cameras, Sync reloads the
 * persisted list, drops ids with no matching camera and appends new cameras ordered by serial
 * number and video source index. SetCameraSortOrder merges a requested order into the snapshot.
 * Both paths swap the snapshot under the lock, then write the setting and publish outside it, so
 * subscribers run without holding the lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.PublicIntegrations.General;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common.Settings;

namespace CameraCompanion.Cameras.CameraSortOrder.Private
{
    using System.Reactive.Subjects;
    using Telvonex.Core.DependencyInjection;
    using CameraCompanion.Settings;

    [SingleInstance]
    internal sealed class CameraSortOrderStore : ICameraSortOrderStore, ICameraSortOrderChangeNotifier, IDisposable
    {
        private readonly object locker = new();

        private readonly ICameraOrderSetting cameraOrderSetting;

        private readonly ICameraService cameraService;

        private readonly IDisposable sessionDevicesLoadedSubscription;

        private readonly IDisposable sessionDevicesChangedSubscription;

        private readonly Subject<CameraSortOrderChangeNotification> cameraSortOrderChangesSubject = new();

        /// <summary>
        /// Immutable snapshot that is replaced whole on each change, so readers can keep the
        /// returned list while later updates happen. It stays empty until the first Sync or
        /// SetCameraSortOrder.
        /// </summary>
        private IImmutableList<CameraId> cachedSortedCameraIds = ImmutableArray<CameraId>.Empty;

        public CameraSortOrderStore(ICameraOrderSetting cameraOrderSetting, ICameraService cameraService, ISessionDeviceNotifier sessionDeviceNotifier)
        {
            this.cameraOrderSetting  = cameraOrderSetting;
            this.cameraService = cameraService;

            this.sessionDevicesLoadedSubscription = sessionDeviceNotifier.SessionDevicesLoaded
                .Subscribe(_ => this.Sync());

            this.sessionDevicesChangedSubscription = sessionDeviceNotifier.SessionDeviceChanged
                .WhereCameras()
                .Subscribe(n => this.HandleSessionDeviceNotification(n.Item1, n.Item2));
        }

        /// <summary>
        /// Subject semantics: subscribers only receive orders published after they subscribe, so
        /// the current order must be read from SortedCameraIds.
        /// </summary>
        public IObservable<CameraSortOrderChangeNotification> CameraSortOrderChanges => this.cameraSortOrderChangesSubject;

        public IImmutableList<CameraId> SortedCameraIds
        {
            get
            {
                lock (this.locker)
                {
                    return this.cachedSortedCameraIds;
                }
            }
        }
        
        /// <summary>
        /// Ids not already in the snapshot are ignored, so this method can reorder cameras but
        /// never add or remove them.
        /// </summary>
        public void SetCameraSortOrder(IImmutableList<CameraId> orderedCameraIds)
        {
            Parameter.RequiresNotNull(orderedCameraIds);

            IImmutableList<CameraId> reorderedCameraIds;

            lock (this.locker)
            {
                // The lazy merge is materialised inside the lock so it sees a consistent snapshot.
                reorderedCameraIds = GetReorderedCameraIds(this.cachedSortedCameraIds, orderedCameraIds).ToImmutableArray();
                this.cachedSortedCameraIds = reorderedCameraIds;
            }

            this.WriteAndPublishOrder(reorderedCameraIds);
        }

        public void Dispose()
        {
            this.cameraSortOrderChangesSubject.Dispose();

            this.sessionDevicesLoadedSubscription.Dispose();
            this.sessionDevicesChangedSubscription.Dispose();
        }

        /// <summary>
        /// Example: persisted [B, X] and cameras [A, B] give stale ids [X] and new ids [A], so the
        /// result is [B, A].
        /// </summary>
        private void Sync()
        {
            IImmutableList<CameraId> camerasWithOldIdsRemoved;

            lock (this.locker)
            {
                var allCameraIds = this.cameraService
                    .Cameras
                    .OrderBy(c => c.SerialNumber)
                    .ThenBy(c => c.VideoSourceIndex)
                    .Select(c => c.Id)
                    .ToImmutableArray();

                // The persisted list overwrites the snapshot, so persisted order wins over any
                // in-memory order. The nested lock on the same object inside ReadOrder is allowed
                // because Monitor locks are reentrant.
                this.ReadOrder();

                // Persisted ids that match no current camera.
                var cachedOrderCurrentModelIds = this.cachedSortedCameraIds
                    .Where(cameraId => !allCameraIds.Contains(cameraId))
                    .ToImmutableArray();

                // Current cameras missing from the persisted list, still in serial number and
                // video source index order, so they are appended after every known id.
                var modelIdsCurrentlyInTheApplication = allCameraIds
                    .Where(cameraId => !this.cachedSortedCameraIds.Contains(cameraId))
                    .ToImmutableArray();

                camerasWithOldIdsRemoved = this.cachedSortedCameraIds
                    .RemoveRange(cachedOrderCurrentModelIds)
                    .AddRange(modelIdsCurrentlyInTheApplication);

                this.cachedSortedCameraIds = camerasWithOldIdsRemoved;
            }

            this.WriteAndPublishOrder(camerasWithOldIdsRemoved);
        }

        private void WriteAndPublishOrder(IImmutableList<CameraId> cameraIdSortOrder)
        {
            this.cameraOrderSetting.Value = new SerializableList<string>(cameraIdSortOrder.Select(cameraId => cameraId.ToString()));

            this.cameraSortOrderChangesSubject.OnNext(new CameraSortOrderChangeNotification(cameraIdSortOrder));
        }

        /// <summary>
        /// Each stored string becomes a CameraId without any check against existing cameras; Sync
        /// filters them afterwards.
        /// </summary>
        private void ReadOrder()
        {
            lock (this.locker)
            {
                this.cachedSortedCameraIds = this.cameraOrderSetting.Value.List
                    .Select(id => new CameraId(id))
                    .ToImmutableArray();
            }
        }

        /// <summary>
        /// Example: current [A, B, C] and suggested [C, X, A] yield C and A (X is skipped as
        /// unknown), then the leftover B, giving [C, A, B]. A duplicate in the suggestion is
        /// yielded once, because its second Remove fails.
        /// </summary>
        private static IEnumerable<CameraId> GetReorderedCameraIds(IImmutableList<CameraId> currentCameraIdSortOrder, IImmutableList<CameraId> suggestedCameraIdSortOrder)
        {
            var innerCameraIdSortOrder = currentCameraIdSortOrder.ToList();
            foreach (var cameraId in suggestedCameraIdSortOrder)
            {
                if (innerCameraIdSortOrder.Remove(cameraId))
                {
                    yield return cameraId;
                }
            }

            foreach (var cameraId in innerCameraIdSortOrder)
            {
                yield return cameraId;
            }
        }

        /// <summary>
        /// Only removals that involve at least one camera trigger a resync. Other device changes
        /// leave the order alone until the next load or explicit reorder.
        /// </summary>
        private void HandleSessionDeviceNotification(SessionDeviceNotification notification, IImmutableList<Camera> cameras)
        {
            if (notification is SessionDeviceRemovedNotification && cameras.Any())
            {
                this.Sync();
            }
        }
    }
}
