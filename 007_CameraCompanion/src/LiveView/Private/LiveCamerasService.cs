/*
 * Keeps a dispatcher-backed collection of live camera view models in step with session device
 * notifications, and tracks which of them is selected. Added cameras get new view models and
 * removed ones are disposed. When session devices finish loading, the persisted camera, or failing
 * that the first one, is selected. Every selection change goes through SetSelectedCameraViewModel,
 * which may persist the camera id and publishes a notification. Next/previous navigation follows
 * the sort order store rather than collection order, and wraps at both ends. One lock guards the
 * collection and another the selection; removal takes the selection lock while holding the
 * collection lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.LiveView.Private.Settings;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites.LogIn;
using Common.ReactiveExtensions;

namespace CameraCompanion.LiveView.Private
{
    /// <summary>
    /// Carries the newly selected view model to subscribers; Camera is null when the selection was
    /// cleared, as on logout.
    /// </summary>
    internal sealed class SelectedLiveCameraChangeNotification
    {
        public SelectedLiveCameraChangeNotification(ILiveCameraViewModel cameraViewModel)
        {
            CameraViewModel = cameraViewModel;
        }

        public ILiveCameraViewModel CameraViewModel { get; }
        public Camera Camera => CameraViewModel?.Camera;
    }

    [SingleInstance]
    internal class LiveCamerasService : ILiveCamerasService, ISelectedLiveCameraChangeNotifier, IDisposable
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ICameraSortOrderStore cameraSortOrderStore;
        private readonly ISelectedLiveCameraSetting selectedLiveCameraSetting;
        private readonly Func<Camera, ILiveCameraViewModel> liveCameraViewModelProvider;
        private readonly ILogOutService logoutService;
        private readonly IDisposable sessionDeviceChangedSubscription;
        private readonly IDisposable sessionDevicesLoadedSubscription;
        private readonly object camerasLockObject = new object();
        private readonly object selectedCameraViewModelLockObject = new object();
        /// <summary>
        /// Exposed through SelectedLiveCameraChanged and fed only by SetSelectedCameraViewModel;
        /// disposed in Dispose.
        /// </summary>
        private readonly ReplayOnceObservable<SelectedLiveCameraChangeNotification> selectedLiveCameraChangeObservable =
            new ReplayOnceObservable<SelectedLiveCameraChangeNotification>();

        public LiveCamerasService(
            IDispatcherService dispatcherService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            Func<Camera, ILiveCameraViewModel> liveCameraViewModelProvider,
            ILogOutService logoutService,
            ICameraSortOrderStore cameraSortOrderStore,
            ISelectedLiveCameraSetting selectedLiveCameraSetting)
        {
            this.dispatcherService = dispatcherService;
            this.liveCameraViewModelProvider = liveCameraViewModelProvider;
            this.logoutService = logoutService;
            this.cameraSortOrderStore = cameraSortOrderStore;
            this.selectedLiveCameraSetting = selectedLiveCameraSetting;

            Cameras = new ConcurrentObservableCollection<ILiveCameraViewModel>(dispatcherService);

            // WhereCameras narrows device changes to camera ones; Item1 is the notification kind
            // and Item2 the affected cameras.
            sessionDeviceChangedSubscription =
                sessionDeviceNotifier.SessionDeviceChanged.WhereCameras()
                    .Subscribe(
                        n =>
                        {
                            OnSessionCamerasChanged(n.Item1, n.Item2);
                        });

            sessionDevicesLoadedSubscription = sessionDeviceNotifier.SessionDevicesLoaded.Subscribe(
                n => { SelectCameraOnCamerasLoaded(); });

            logoutService.LoggingOut += OnLoggingOut;
        }

        /// <summary>
        /// The list of cameras that the session contains, NOTE that a new user may not have access
        /// to the last selected camera.
        /// </summary>
        public ConcurrentObservableCollection<ILiveCameraViewModel> Cameras { get; }

        public IReplayOnceObservable<SelectedLiveCameraChangeNotification> SelectedLiveCameraChanged =>
            selectedLiveCameraChangeObservable;

        public Camera SelectedCamera => SelectedCameraViewModel?.Camera;
        public ILiveCameraViewModel SelectedCameraViewModel { get; private set; }

        public void Dispose()
        {
            logoutService.LoggingOut -= OnLoggingOut;
            sessionDeviceChangedSubscription.Dispose();
            sessionDevicesLoadedSubscription.Dispose();
            selectedLiveCameraChangeObservable.Dispose();
        }

        /// <summary>
        /// Persistence is decided before the equality check and outside the lock: the setting is
        /// written only for a non-null camera whose id differs from the stored one, so passing null
        /// never erases the stored id. The notification is raised only when the selected reference
        /// actually changes, and after the lock is released.
        /// </summary>
        public void SetSelectedCameraViewModel(ILiveCameraViewModel selectedCamera, bool persistValue = true)
        {
            if (persistValue)
            {
                var persistedCameraId = selectedLiveCameraSetting.Value.CameraId;
                if (selectedCamera != null && persistedCameraId != selectedCamera.Camera.Id)
                    selectedLiveCameraSetting.Value =
                        new CameraIdSerializable(selectedCamera.Camera.Id);
            }

            lock (selectedCameraViewModelLockObject)
            {
                if (SelectedCameraViewModel == selectedCamera)
                {
                    return;
                }

                SelectedCameraViewModel = selectedCamera;
            }

            selectedLiveCameraChangeObservable.OnNext(new SelectedLiveCameraChangeNotification(selectedCamera));
        }

        public void SelectNextCamera()
        {
            SelectCamera(true);
        }

        public void SelectPreviousCamera()
        {
            SelectCamera(false);
        }

        public void StartStreaming()
        {
            InvokeForCamerasOnUIThread(viewModel => viewModel.StartStreaming());
        }

        public void StopStreaming()
        {
            InvokeForCamerasOnUIThread(viewModel => viewModel.StopStreaming());
        }

        /// <summary>
        /// With no current selection, next picks the first id in sort order and previous the last;
        /// if no view model has that id, SingleOrDefault yields null and the selection stays empty.
        /// </summary>
        private void SelectCamera(bool selectNextCamera)
        {
            if (Cameras.IsEmpty())
            {
                return;
            }

            if (SelectedCamera == null)
            {
                var cameraId = selectNextCamera
                    ? cameraSortOrderStore.SortedCameraIds.FirstOrDefault()
                    : cameraSortOrderStore.SortedCameraIds.LastOrDefault();

                SetSelectedCameraViewModel(Cameras.SingleOrDefault(c => c.CameraId == cameraId));
                return;
            }

            int offset = selectNextCamera ? 1 : -1;

            var cameraIds = cameraSortOrderStore.SortedCameraIds;
            var currentIndex = cameraIds.IndexOf(c => c == SelectedCamera.Id);

            // To allow wrap around we add the count to the modulus indexer to ensure the index is a positive number in
            // the range [0, cameraIds.Count)
            int cameraIndexToSelect = (currentIndex + offset + cameraIds.Count) % cameraIds.Count;

            // Wrap-around example with four sorted ids: previous from index 0 gives (0 - 1 + 4) %
            // 4 = 3, the last id; next from index 3 gives (3 + 1 + 4) % 4 = 0, the first.
            var cameraIdToSelect = cameraIds[cameraIndexToSelect];

            SetSelectedCameraViewModel(Cameras.SingleOrDefault(c => c.CameraId == cameraIdToSelect));
        }

        /// <summary>
        /// Device change kinds other than added and removing are ignored.
        /// </summary>
        private void OnSessionCamerasChanged(SessionDeviceNotification notification, IImmutableList<Camera> cameras)
        {
            switch (notification)
            {
                case SessionDeviceAddedNotification _:
                    AddCameras(cameras);
                    break;

                case SessionDeviceRemovingNotification _:
                    RemoveCameras(cameras);
                    break;
            }
        }

        /// <summary>
        /// Reads the persisted id before locking; the nested call to SetSelectedCameraViewModel
        /// takes the same selection lock again, which works because C# locks are reentrant on the
        /// same thread.
        /// </summary>
        private void SelectCameraOnCamerasLoaded()
        {
            var persistedSelectedCameraId = selectedLiveCameraSetting.Value.CameraId;
            
            lock (selectedCameraViewModelLockObject)
            {
                if (Cameras.IsEmpty())
                {
                    return;
                }

                // Falls back to the first camera when the persisted camera is absent, for example
                // when the current user cannot see it.
                var selectedViewModel =
                    Cameras.FirstOrDefault(c => c.Camera.Id == persistedSelectedCameraId)
                    ?? Cameras.FirstOrDefault();

                SetSelectedCameraViewModel(selectedViewModel);
            }
        }

        private void AddCameras(IImmutableList<Camera> camerasToAdd)
        {
            lock (camerasLockObject)
            {
                foreach (var camera in camerasToAdd)
                {
                    // Each camera gets a fresh view model from the factory; nothing checks for an
                    // existing view model with the same id.
                    var viewModel = liveCameraViewModelProvider(camera);
                    Cameras.Add(viewModel);
                }
            }
        }

        private void RemoveCameras(IImmutableList<Camera> camerasToRemove)
        {
            lock (camerasLockObject)
            {
                // Matching is by camera id. The matches are copied into an array first so the
                // collection is not modified while it is being enumerated.
                var viewModelsToRemove =
                    Cameras
                        .Where(cameraViewModel => camerasToRemove.Contains(camera => camera.Id == cameraViewModel.CameraId))
                        .ToImmutableArray();

                foreach (var viewModelToRemove in viewModelsToRemove)
                {
                    // The index is captured before removal so the replacement selection is
                    // whichever camera slides into the removed slot.
                    var oldIndex = Cameras.IndexOf(viewModelToRemove);
                    Cameras.Remove(viewModelToRemove);
                    // A removed view model is disposed here, so it must not be used afterwards.
                    viewModelToRemove.Dispose();

                    lock (selectedCameraViewModelLockObject)
                    {
                        if (viewModelToRemove == SelectedCameraViewModel)
                        {
                            // Example: removing the selected camera at index 2 of four selects the
                            // one formerly at index 3; removing the one at index 3 of four selects
                            // index Min(3, 2) = 2.
                            SetSelectedCameraViewModel(GetCameraViewModelAt(oldIndex));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The work is queued on the UI thread, not run in place. The snapshot is taken there, so
        /// the action runs over a fixed copy even if cameras are added or removed meanwhile.
        /// </summary>
        private void InvokeForCamerasOnUIThread(Action<ILiveCameraViewModel> action)
        {
            dispatcherService.BeginDispatchOnUIThread(
                () =>
                {
                    var cameras = Cameras.ToImmutableArray();

                    foreach (var viewModel in cameras)
                    {
                        action(viewModel);
                    }
                });
        }

        /// <summary>
        /// Clamps the index to the last element; once the collection is empty, Count - 1 is -1 and
        /// ElementAtOrDefault returns null, which clears the selection.
        /// </summary>
        private ILiveCameraViewModel GetCameraViewModelAt(int index)
        {
            return Cameras.ElementAtOrDefault(Math.Min(index, Cameras.Count - 1));
        }

        private void OnLoggingOut(object o, EventArgs e)
        {
            // Passing persistValue false keeps the stored camera id, so the next load can select
            // that camera again.
            SetSelectedCameraViewModel(null, false);
        }
    }
}
