/*
 * Keeps a collection of per-camera cloud storage view models for the cloud storage configuration
 * page. It adds one on a device-added notification and removes the matching one on a
 * device-removing notification. While the page is loaded, a keyboard listener refreshes every
 * camera that is not already loading when F5 is pressed. OnLoaded and OnUnloaded run in pairs:
 * each load creates a new listener, and each unload disposes the current one. Dispose releases
 * every camera view model and any subscriptions that exist.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Common.FeatureSettings;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common.Extensions;
using static System.ObservableExtensions;
using Common.Help;
using Common;
using Common.KeyboardManagement;
using Common.Telemetering;
using System.Linq;

namespace CameraCompanion.Configuration.CloudStorage.Private
{
    [SingleInstance]
    internal class CloudStorageConfigurationViewModel : ViewModelBase, 
        ICloudStorageConfigurationViewModel
    {
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly ICloudStorageEnabledSetting cloudStorageEnabledSetting;
        private readonly Func<Camera, ICloudStorageCameraViewModel> cloudStorageCameraViewModelProvider;

        private IDisposable subscription;
        private IKeyboardListener keyboardListener;
        private IDisposable keyboardSubscription;

        public CloudStorageConfigurationViewModel(
            ISessionDeviceNotifier sessionDeviceNotifier,
            Func<IKeyboardListener> keyboardListenerProvider,
            ICloudStorageEnabledSetting cloudStorageEnabledSetting,
            Func<Camera, ICloudStorageCameraViewModel> cloudStorageCameraViewModelProvider)
        {
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.cloudStorageEnabledSetting = cloudStorageEnabledSetting;
            this.cloudStorageCameraViewModelProvider = cloudStorageCameraViewModelProvider;
            Cameras = new ConcurrentObservableCollection<ICloudStorageCameraViewModel>();
        }

        
        public ConcurrentObservableCollection<ICloudStorageCameraViewModel> Cameras { get; }

        public string TrackName => "Cloud Storage Configuration";

        public string Title => "Cloud Storage";

        public int ErrorCount => 0;

        public string TelemetryName => TelemetryResources.CloudStorage;
        public HelpId HelpId => HelpId.CloudStorage;

        /// <summary>
        /// Each read returns a new empty collection, so the page has no sub-items, and changes made
        /// to a returned collection are not kept.
        /// </summary>
        public ObservableCollection<IConfigurationSubItem> ConfigurationSubItems => new ObservableCollection<IConfigurationSubItem>();

        /// <summary>
        /// The getter always returns null, so a value passed to Set is never read back through this
        /// property.
        /// </summary>
        public IConfigurationSubItem SelectedConfigurationSubItem
        {
            get => null;
            set => Set(value);
        }

        public override void OnLoaded()
        {
            // A new listener comes from the provider on every load. OnUnloaded disposes it without
            // a null check, so it expects OnLoaded to have run first.
            keyboardListener = keyboardListenerProvider();
            keyboardSubscription = keyboardListener.KeyDownObservable
                .Where(Key.F5)
                .Subscribe(key =>
                {
                    // Cameras with IsLoading true are skipped, so a repeated F5 does not start a
                    // second refresh on a camera that is still loading. The rest refresh in
                    // parallel, and the combined task is not awaited.
                    Task.WhenAll(
                            Cameras.Where(c => !c.IsLoading).Select(c => c.RefreshAsync()))
                        .FailOnFaulted();
                });

            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            keyboardSubscription.Dispose();
            keyboardListener.Dispose();
            base.OnUnloaded();
        }

        public void Start()
        {

        }

        public void Dispose()
        {
            // The null-conditional calls below cover the case where OnLoaded never ran or no
            // notification subscription was made.
            foreach (var camera in Cameras)
            {
                camera.Dispose();
            }
            subscription?.Dispose();
            keyboardSubscription?.Dispose();
            keyboardListener?.Dispose();
        }

        private void OnCameraCollectionChanged(SessionDeviceNotification notification, System.Collections.Immutable.IImmutableList<Camera> cameras)
        {
            switch (notification)
            {
                case SessionDeviceAddedNotification _:
                    foreach (var camera in cameras)
                    {
                        Cameras.Add(cloudStorageCameraViewModelProvider(camera));
                    }
                    break;
                case SessionDeviceRemovingNotification _:
                    foreach (var camera in cameras)
                    {
                        // Matching uses Camera ==. SingleOrDefault returns null for a camera with
                        // no view model and throws if two view models share the camera.
                        var viewModel = Cameras.SingleOrDefault(c => c.Camera == camera);
                        if (viewModel != null)
                        {
                            Cameras.Remove(viewModel);
                        }
                    }
                    break;
            }
        }
    }
}
