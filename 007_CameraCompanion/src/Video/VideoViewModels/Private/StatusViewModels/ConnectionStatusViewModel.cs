/*
 * Keeps the connection status of one device serial number. It reads the current status once from
 * the service, then takes the new status from each change notification whose serial number
 * matches. Dispose ends the subscription.
 */
using System;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices.DeviceConnection;
using Common;

namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    internal sealed class ConnectionStatusViewModel : ViewModelBase, IConnectionStatusViewModel
    {
        private readonly IDisposable connectionSubscription;

        public ConnectionStatusViewModel(SerialNumber serialNumber,
                                         IConnectionStatusService connectionStatusService)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // Seeds the property so it has a value before any change notification arrives.
            ConnectionStatus = connectionStatusService.GetStatus(serialNumber);
            connectionSubscription = connectionStatusService.ConnectionStatusChanged
                                                            .Where(c => c.SerialNumber == serialNumber)
                                                            .Subscribe(UpdateConnection);
        }

        public ConnectionStatus ConnectionStatus
        {
            get => Get<ConnectionStatus>();
            set => Set(value);
        }

        public void Dispose() => connectionSubscription.Dispose();

        private void UpdateConnection(ConnectionStatusChangedNotification notification) =>
            ConnectionStatus = notification.NewStatus;
    }
}
