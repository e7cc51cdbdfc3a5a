/*
 * Shows the session devices whose product type is in the configured list, keeps that list in step
 * with session add and remove notifications, and exposes an error count limited to those product
 * types. The constructor subscribes to the device-change and error-count streams. OnDeviceChanged,
 * under a lock, builds item view models through the injected provider when a device is added, and
 * removes and disposes them when it goes. OnLoaded gets a keyboard listener and wires F5 to a
 * cache refresh and Delete to the remove command. OnUnloaded disposes the fields OnLoaded set, so
 * it must only follow OnLoaded.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Configuration.NonCameraDevice.Private.Commands;
using CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Item;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Common.Telemetering;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels
{
    internal class DevicesConfigurationViewModel : ViewModelBase, IDevicesConfigurationViewModel
    {
        /// <summary>
        /// Held by OnDeviceChanged so that add and remove notifications change Devices one at a
        /// time, even when they arrive on different threads.
        /// </summary>
        private readonly object syncObject = new object();
        private readonly DevicesConfigurationViewModelParameters parameters;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly Func<SerialNumber, ProductType, IDeviceItemViewModel> deviceItemViewModelProvider;
        private readonly IDeviceSelectionPublisher deviceSelectionPublisher;
        private readonly IConfigurationCacheRefresher configurationCacheRefresher;
        private readonly IRemoveDeviceCommand removeDeviceCommand;

        private IKeyboardListener keyboardListener;
        private IDisposable keyboardKeyF5Subscription;
        private IDisposable keyboardKeyDeleteSubscription;

        public DevicesConfigurationViewModel(
            DevicesConfigurationViewModelParameters parameters,
            ISessionDeviceNotifier deviceCollectionChangeNotifier,
            Func<IKeyboardListener> keyboardListenerProvider,
            Func<SerialNumber, ProductType, IDeviceItemViewModel> deviceItemViewModelProvider,
            IDeviceSelectionPublisher deviceSelectionPublisher,
            IDispatcherService dispatcherService,
            IConfigurationCacheRefresher configurationCacheRefresher,
            IRemoveDeviceCommand removeDeviceCommand,
            IErrorCountService errorCountService)
        {
            this.parameters = parameters;
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.deviceItemViewModelProvider = deviceItemViewModelProvider;
            this.deviceSelectionPublisher = deviceSelectionPublisher;
            this.configurationCacheRefresher = configurationCacheRefresher;
            this.removeDeviceCommand = removeDeviceCommand;

            ProductTypes = parameters.ProductTypes;
            // The collection is given the dispatcher service so that changes made from
            // notification threads can reach bound views.
            Devices = new ConcurrentObservableCollection<IDeviceItemViewModel>(dispatcherService);
            IconTemplateName = parameters.IconTemplateName;

            // Only notifications whose product type is in ProductTypes reach OnDeviceChanged, so
            // devices of other types never enter Devices.
            deviceCollectionChangeNotifier.SessionDeviceChanged
              .Where(n => ProductTypes.Any(p => p == n.ProductType))
              .Subscribe(OnDeviceChanged);
            
            errorCountService.ErrorCountChanged
                .Subscribe(OnErrorCountChanged);
        }

        public string IconTemplateName { get; }

        public string Title => parameters.Title;

        public string TelemetryName => TelemetryResources.RecordersSpeakers;
        public HelpId HelpId => HelpId.DevicesMenu;
        public string TrackName => "Devices configuration";

        public ConcurrentObservableCollection<IDeviceItemViewModel> Devices { get; }

        /// <summary>
        /// A new empty collection is built on every read, so this view has no sub items, and
        /// anything added to a returned collection is not kept.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IConfigurationSubItem> ConfigurationSubItems => new System.Collections.ObjectModel.ObservableCollection<IConfigurationSubItem>();

        public IConfigurationSubItem SelectedConfigurationSubItem
        {
            // The getter returns null whatever the setter stored, so no sub item is ever reported
            // as selected.
            get => null;
            set => Set(value);
        }

        public IDeviceItemViewModel SelectedDevice
        {
            get => Get<IDeviceItemViewModel>();
            set
            {
                Set(value);
                // Publishing after Set lets listeners read the new selection. A null selection is
                // published as SerialNumber.Empty.
                deviceSelectionPublisher.NotifySelectionChange(SelectedDevice?.SerialNumber ?? SerialNumber.Empty);
            }
        }

        public int ErrorCount { get => Get<int>(); private set => Set(value); }

        private IImmutableList<ProductType> ProductTypes { get; }

        public override void OnLoaded()
        {
            Log.Debug(nameof(OnLoaded));
            base.OnLoaded();

            keyboardListener = keyboardListenerProvider();
            // Each F5 key-down passes through BackOff with a two-second span before Refresh is
            // called.
            keyboardKeyF5Subscription = keyboardListener.KeyDownObservable.Where(Key.F5).BackOff(TimeSpan.FromSeconds(2)).Subscribe((key) =>
            {
                Refresh();
            });

            keyboardKeyDeleteSubscription = keyboardListener.KeyDownObservable.Where(Key.Delete).Subscribe((e) =>
            {
                RemoveDevice();
            });

            // Selects the first device when the view loads. With an empty list this sets null,
            // which publishes SerialNumber.Empty.
            SelectedDevice = Devices.FirstOrDefault();
        }

        public override void OnUnloaded()
        {
            Log.Debug(nameof(OnUnloaded));
            base.OnUnloaded();

            keyboardKeyF5Subscription.Dispose();
            keyboardKeyDeleteSubscription.Dispose();
            keyboardListener.Dispose();

            // Clearing the selection publishes SerialNumber.Empty, so listeners stop following a
            // device the unloaded view no longer shows.
            SelectedDevice = null;
        }

        private void OnDeviceChanged(SessionDeviceNotification notification)
        {
            lock (syncObject)
            {
                // Notifications of any other subtype match neither case and are ignored.
                switch (notification)
                {
                    case SessionDeviceAddedNotification sessionDeviceAddedNotification:
                        AddItem(notification.SerialNumber, sessionDeviceAddedNotification.StartSessionDevice.ProductType);
                        break;
                    case SessionDeviceRemovedNotification _:
                        RemoveItem(notification.SerialNumber);
                        break;
                }
            }
        }

        private void OnErrorCountChanged(ErrorCount errorCount)
        {
            // The service's count is narrowed to this view's product types before it is shown.
            ErrorCount = errorCount.GetErrorCount(ProductTypes.ToArray());
        }

        private void RemoveItem(SerialNumber serialNumber)
        {
            // SingleOrDefault returns null when no item has this serial number, and throws if more
            // than one does.
            var deviceItemViewModel = Devices.SingleOrDefault(d => d.SerialNumber == serialNumber);

            Devices.Remove(deviceItemViewModel);

            // The null check covers a removal for a device that never had an item.
            deviceItemViewModel?.Dispose();

            // If nothing is selected once the item is gone, the first remaining device is
            // selected. If the list is now empty, this stays null.
            if (SelectedDevice == null)
            {
                SelectedDevice = Devices.FirstOrDefault();
            }
        }

        private void AddItem(SerialNumber serialNumber, ProductType productType)
        {
            // Items are expected to be unique per serial number, because RemoveItem looks them up
            // with SingleOrDefault.
            Devices.Add(deviceItemViewModelProvider(serialNumber, productType));
        }

        private void Refresh()
        {
            Log.Info("ControlEvent - Refresh");
            // The refresh task is not awaited, so the key handler returns at once.
            configurationCacheRefresher.RefreshValidDevicesAsync().FailOnFaulted();
        }

        private void RemoveDevice()
        {
            removeDeviceCommand.Execute(null);
        }
    }
}
