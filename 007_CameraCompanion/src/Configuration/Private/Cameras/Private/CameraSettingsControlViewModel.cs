/*
 * Keeps an observable list of per-camera configuration view models in step with session device
 * notifications: cameras are added on added notifications and removed on removing notifications,
 * both under one lock, and a neighbouring camera is selected after a removal. Each selection
 * change is passed to the camera selection service, and the id order from a user reordering of the
 * sorted collection view is saved to the sort order store. The F5 refresh and Delete removal key
 * subscriptions are created in OnLoaded and disposed in OnUnloaded, so those two calls must come
 * in pairs.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Recordings.Continuous.DetailsPane;
using CameraCompanion.Recordings.MotionDetection.DetailsPane;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Common.Telemetering;
using Common.Telemetry;
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    [SingleInstance]
    internal class CameraSettingsControlViewModel : ViewModelBase, ICameraSettingsControlViewModel
    {
        private readonly IResolutionsService resolutionsService;
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly IRemoveCameraCommand removeCameraCommand;
        private readonly IRefreshCommand refreshCommand;
        private readonly ICameraSortOrderStore cameraSortOrderStore;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly Func<Camera, ICameraConfigurationViewModel> cameraConfigurationItemProvider;
        /// <summary>
        /// Lock shared by AddCameras and RemoveCameras so that one batch of adds and the index
        /// lookups of a removal batch cannot interleave.
        /// </summary>
        private readonly object syncList = new object();
        /// <summary>
        /// This listener and the two key subscriptions stay null until OnLoaded runs, so OnUnloaded
        /// requires a prior OnLoaded.
        /// </summary>
        private IKeyboardListener keyboardListener;
        private IDisposable keyboardKeyF5Subscription;
        private IDisposable keyboardKeyDeleteSubscription;

        public CameraSettingsControlViewModel(
            Func<Camera, ICameraConfigurationViewModel> provider,
            IResolutionsService resolutionsService,
            ICameraSelectionService cameraSelectionService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            Func<Func<Camera, ICommand>, IMotionSettingsControlViewModel> motionSettingsProvider,
            Func<Func<Camera, ICommand>, IContinuousSettingsControlViewModel> continuousSettingsProvider,
            IDispatcherService dispatcherService,
            IRemoveCameraCommand removeCameraCommand,
            IRefreshCommand refreshCommand,
            ICameraSortOrderStore cameraSortOrderStore,
            ISortedCameraCollectionViewProvider sortedCameraCollectionProvider,
            IErrorCountService errorCountService,
            Func<IKeyboardListener> keyboardListenerProvider)
        {
            Parameter.RequiresNotNull(provider);

            cameraConfigurationItemProvider = provider;
            this.resolutionsService = resolutionsService;
            this.cameraSelectionService = cameraSelectionService;
            this.removeCameraCommand = removeCameraCommand;
            this.refreshCommand = refreshCommand;
            this.cameraSortOrderStore = cameraSortOrderStore;
            this.keyboardListenerProvider = keyboardListenerProvider;
            Cameras = new ConcurrentObservableCollection<ICameraConfigurationViewModel>(dispatcherService);
            DetailsHeight = new GridLength(170);
            // The motion and continuous settings view models get a command factory that returns
            // null for every camera.
            MotionSettingsControlViewModel = motionSettingsProvider(c => null);
	        ContinuousSettingsControlViewModel = continuousSettingsProvider(c => null);
            NotifySortedCommand = new RelayCommand(SortCamerasExecuted);
            // Only camera notifications reach OnCameraCollectionChanged, together with the
            // affected camera list; the subscription handle is not kept.
            sessionDeviceNotifier.SessionDeviceChanged
                                 .WhereCameras()
                                 .Subscribe(n => { OnCameraCollectionChanged(n.SessionDeviceNotification, n.Cameras); });
            // ErrorCount is the combined error count for the camera and door station product
            // types.
            errorCountService.ErrorCountChanged.Subscribe(n => ErrorCount = n.GetErrorCount(ProductType.Camera, ProductType.DoorStation));

            SortedCameraCollectionView = sortedCameraCollectionProvider
                .CreateCollectionView(this.Cameras);
        }

        public System.ComponentModel.ICollectionView SortedCameraCollectionView { get; }

        public ICommand NotifySortedCommand { get; }

        public IMotionSettingsControlViewModel MotionSettingsControlViewModel { get; }

        public IContinuousSettingsControlViewModel ContinuousSettingsControlViewModel { get; }

        public ICameraConfigurationViewModel SelectedCamera
        {
            get => Get<ICameraConfigurationViewModel>();
            set
            {
                // The value is stored first, then its camera id, or CameraId.None when null, goes
                // to the selection service before every property is announced as changed so all
                // bindings refresh.
                Set(value);
                cameraSelectionService.SelectCamera(value?.Camera.Id ?? CameraId.None);

                NotifyAllPropertiesChanged();
            }
        }

        public int ErrorCount
        {
            get => Get<int>();
            private set => Set(value);
        }

        public ConcurrentObservableCollection<ICameraConfigurationViewModel> Cameras { get; }

        public string Title => Properties.Resources.CameraConfigurationControlViewModel_Title;
        public string TelemetryName => TelemetryResources.Cameras;
        public HelpId HelpId => HelpId.CameraSettings;

        /// <summary>
        /// Each read returns a new empty collection, and the getter below returns null whatever was
        /// set.
        /// </summary>
        public ObservableCollection<IConfigurationSubItem> ConfigurationSubItems => new ObservableCollection<IConfigurationSubItem>();
        public IConfigurationSubItem SelectedConfigurationSubItem
        {
            get
            {
                return null;
            }
            set
            {
                Set(value);
            }
        }

        public GridLength DetailsHeight
        {
            get => Get<GridLength>();
            set => Set(value);
        }

        public string TrackName => "Camera settings";

        public override void OnLoaded()
        {
            base.OnLoaded();

            keyboardListener = keyboardListenerProvider();

            // F5 presses pass through BackOff with a two-second span, and refresh runs only when
            // its CanExecute(null) is true.
            keyboardKeyF5Subscription = keyboardListener.KeyDownObservable
                                                        .Where(Key.F5)
                                                        .BackOff(TimeSpan.FromSeconds(2))
                                                        .Subscribe(key =>
                                                                        {
                                                                            if (refreshCommand.CanExecute(null))
                                                                            {
                                                                                Log.Debug("ControlEvent - Refresh camera triggered from key listener.");
                                                                                refreshCommand.Execute(null);
                                                                            }
                                                                        });

            keyboardKeyDeleteSubscription = keyboardListener.KeyDownObservable
                                                            .Where(Key.Delete)
                                                            .Subscribe(e =>
                                                                            {
                                                                                // Without a selection a warning is logged, but the
                                                                                // command is still tried and its CanExecute decides
                                                                                // whether anything is removed.
                                                                                if (SelectedCamera is null)
                                                                                {
                                                                                    Log.Warn("ControlEvent - Trying to remove when no camera was selected.");
                                                                                }

                                                                                if (removeCameraCommand.CanExecute(null))
                                                                                {
                                                                                    Log.Debug("ControlEvent - Remove camera triggered from key listener.");
                                                                                    removeCameraCommand.Execute(null);
                                                                                }
                                                                            });

            // With no selection, the camera whose id comes first in the stored sort order is
            // picked; SingleOrDefault gives null when no view model matches and throws if two
            // share the id. Otherwise the current id is sent to the selection service again.
            if (SelectedCamera is null)
            {
                var cameraId = cameraSortOrderStore.SortedCameraIds.FirstOrDefault();
                SelectedCamera = Cameras.SingleOrDefault(c => c.CameraId == cameraId);
            }
            else
            {
                cameraSelectionService.SelectCamera(SelectedCamera.CameraId);
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            keyboardKeyF5Subscription.Dispose();
            keyboardKeyDeleteSubscription.Dispose();
            keyboardListener.Dispose();
        }

        private void OnCameraCollectionChanged(SessionDeviceNotification notification, IImmutableList<Camera> cameras)
        {
            // Only added and removing notifications change the list; any other notification type
            // is ignored.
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

        private void SortCamerasExecuted(object cameraSortOrder)
        {
            // The parameter must be an enumerable of ISortableCamera; a null or otherwise typed
            // argument throws before anything is stored.
            var cameraIds = ((System.Collections.IEnumerable)cameraSortOrder).Cast<ISortableCamera>().Select(x => x.CameraId).ToImmutableArray();
            cameraSortOrderStore.SetCameraSortOrder(cameraIds);
        }

        private void AddCameras(IImmutableList<Camera> camerasToAdd)
        {
            lock (syncList)
            {
                // An empty batch skips the cache step; otherwise the resolutions cache is cleared
                // for every device not belonging to a camera in the updated list.
                if (camerasToAdd.Any())
                {
                    foreach (var camera in camerasToAdd)
                    {
                        Log.Info("Adding camera {0}", camera);
                        Cameras.Add(cameraConfigurationItemProvider(camera));
                    }

                    resolutionsService.ClearCacheExcept(Cameras.Select(camera => camera.Camera.Device));
                }
            }
        }

        private void RemoveCameras(IImmutableList<Camera> camerasToRemove)
        {
            lock (syncList)
            {
                // Only the index of the last matched camera is kept; if no camera matches, it
                // stays 0 and the first remaining camera is selected.
                var removedCameraIndex = 0;
                foreach (var camera in camerasToRemove)
                {
                    Log.Info("Removing camera {0}", camera);
                    var cameraToRemove = Cameras.FirstOrDefault(viewModel => viewModel.Camera.Id == camera.Id);
                    if (cameraToRemove != null)
                    {
                        removedCameraIndex = Cameras.IndexOf(cameraToRemove);
                        Cameras.Remove(cameraToRemove);
                    }
                }
                SelectNextOrPreviousCamera(removedCameraIndex);
            }
        }

        /// <summary>
        /// The index is taken before removal, so it points at the removed camera's successor. With
        /// A, B, C: removing B gives 1, Cameras[1] is C; removing C gives 2, equal to the count, so
        /// B; removing A gives 0, so B.
        /// </summary>
        private void SelectNextOrPreviousCamera(int index)
        {
            // Index 0 also covers an emptied list, where FirstOrDefault yields null and the
            // selection becomes CameraId.None.
            if (index == 0)
            {
                // The first camera was removed. Select the new first camera.
                SelectedCamera = Cameras.FirstOrDefault();
            }
            else if (index == Cameras.Count)
            {
                // The last camera was removed. Select the last camera of the remaining cameras.
                SelectedCamera = Cameras.LastOrDefault();
            }
            else
            {
                // A camera in the middle of the list was removed. Select the camera that took its place.
                SelectedCamera = Cameras[index];
            }
        }
    }
}
