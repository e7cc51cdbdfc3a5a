/*
 * Drives a statistics overlay for the selected live camera, which F12 shows and hides. OnLoaded
 * hides the overlay, creates a keyboard listener, and subscribes to F12 key-downs and to
 * selected-camera changes. Each camera change swaps the statistics subscription for one filtered
 * on that camera's serial number, and each matching item becomes Status. OnUnloaded disposes what
 * OnLoaded created, so the two must alternate.
 */
namespace CameraCompanion.LiveView.Overlay.Private
{
    using System;
    using System.Reactive.Linq;
    using System.Windows.Input;
    using CameraCompanion.NorraRia.CloudBridge;
    using CameraCompanion.LiveView.Private;
    using Telvonex.UI.Mvvm;
    using global::Common;
    using global::Common.Extensions;
    using global::Common.KeyboardManagement;

    internal class OverlayViewModel : ViewModelBase, IOverlayViewModel
    {
        private readonly ICloudBridgeStatisticsService cloudBridgeStatisticsService;
        private readonly ICloudBridgeStatisticsPoller cloudBridgeStatisticsPoller;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly ISelectedLiveCameraChangeNotifier selectedLiveCameraChangeNotifier;

        /// <summary>
        /// These subscriptions and the listener exist only between OnLoaded and OnUnloaded.
        /// </summary>
        private IDisposable cloudBridgeStatusReceivedSubscription;
        private IDisposable selectedLiveCameraChangedSubscription;
        private IKeyboardListener keyboardListener;
        private IDisposable keyboardSubscription;

        public OverlayViewModel(
            ICloudBridgeStatisticsService cloudBridgeStatisticsService,
            ICloudBridgeStatisticsPoller cloudBridgeStatisticsPoller,
            Func<IKeyboardListener> keyboardListenerProvider,
            ISelectedLiveCameraChangeNotifier selectedLiveCameraChangeNotifier)
        {
            this.cloudBridgeStatisticsService = cloudBridgeStatisticsService;
            this.cloudBridgeStatisticsPoller = cloudBridgeStatisticsPoller;
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.selectedLiveCameraChangeNotifier = selectedLiveCameraChangeNotifier;
        }

        public bool OverlayVisible
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public CloudBridgeDeviceStatus Status
        {
            get => this.Get<CloudBridgeDeviceStatus>();
            private set => this.Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Each load starts with the overlay hidden, whatever its state was at the last unload.
            this.OverlayVisible = false;
            this.keyboardListener = this.keyboardListenerProvider();
            this.keyboardSubscription =
                this.keyboardListener.KeyDownObservable.Where(Key.F12).Subscribe(key => this.ToggleShowOverlay());
            this.selectedLiveCameraChangedSubscription =
                this.selectedLiveCameraChangeNotifier.SelectedLiveCameraChanged
                                                      .Subscribe(this.ResubscribeToCloudBridgeDeviceStatus);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.selectedLiveCameraChangedSubscription?.Dispose();
            this.selectedLiveCameraChangedSubscription = null;
            this.cloudBridgeStatusReceivedSubscription?.Dispose();
            this.cloudBridgeStatusReceivedSubscription = null;
            this.keyboardSubscription.Dispose();
            this.keyboardListener.Dispose();
        }

        private void ToggleShowOverlay()
        {
            // The interval is chosen from the state before the flip. A hidden overlay that is
            // about to show sets 5 seconds, and a visible one that is about to hide passes null.
            this.cloudBridgeStatisticsPoller.SetPollingInterval(this.OverlayVisible ? (TimeSpan?)null : TimeSpan.FromSeconds(5));
            this.OverlayVisible = !this.OverlayVisible;
        }

        private void ResubscribeToCloudBridgeDeviceStatus(SelectedLiveCameraChangeNotification notification)
        {
            // Disposing the old subscription first stops statistics for the previously selected
            // camera from changing Status. Status itself is not cleared, so the last value stays
            // until a statistic for the new camera arrives.
            this.cloudBridgeStatusReceivedSubscription?.Dispose();
            SerialNumber? serialNumber = notification.Camera?.SerialNumber;
            // With no selected camera, serial is null and the filter compares against a
            // SerialNumber converted from null.
            string serial = serialNumber.HasValue ? (string)serialNumber.Value : null;
            this.cloudBridgeStatusReceivedSubscription =
                this.cloudBridgeStatisticsService.StatisticsRetrieved
                    .Where(s => s.SerialNumber == (SerialNumber)serial)
                    .Subscribe(s => this.Status = s);
        }
    }
}
