/*
 * Shows and edits the name of one device, identified by serial number. Name follows the name
 * service's device-name stream, filtered to that serial. ChangeNameCommand logs the request and
 * passes the current Name to the rename service. The owner must call Dispose to end the
 * subscription, because nothing else releases it.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Name.ViewModel.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using global::Common;
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Windows.Input;
    using Telvonex.Core.Logging;

    internal class DeviceNameViewModel : ViewModelBase, IDisposable, IDeviceNameViewModel
    {
        private readonly IDisposable nameChangedSubscription;
        private readonly IRenameDeviceService deviceRenamer;
        private readonly ILog log = Log.Create();

        public DeviceNameViewModel(SerialNumber serialNumber, INameService nameService, IRenameDeviceService deviceRenamer)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            log.Debug($"Created for {serialNumber}");
            this.deviceRenamer = deviceRenamer;

            // Only the subscription is kept, since Dispose needs it; the name service itself is
            // not stored.
            nameChangedSubscription = nameService.DeviceNameObservable
                                                 .Where(n => n.SerialNumber == serialNumber)
                                                 .Subscribe(n => Name = n.Name);

            // The serial number is captured by the lambda rather than stored in a field.
            ChangeNameCommand = new AsyncCommand(() => ChangeNameAsync(serialNumber));
        }

        public string? Name { get => Get<string?>(); set => Set(value); }
        
        public ICommand ChangeNameCommand { get; }

        public void Dispose()
        {
            log.Debug("Disposing");
            nameChangedSubscription.Dispose();
        }

        private Task ChangeNameAsync(SerialNumber serialNumber)
        {
            log.Info($"ControlEvent - Change name of {serialNumber} to {this.Name}.");
            // Name is declared nullable and is passed as it stands, with no cancellation possible.
            return deviceRenamer.RenameAsync(serialNumber, Name, CancellationToken.None);
        }
    }
}
