/*
 * An immutable mediator message that pairs a device serial number with its maintenance status. The
 * constructor checks the serial number's string form with RequiresNotNullOrWhiteSpace.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using Telvonex.Core.Contracts;
    using NorraRia.Devices;
    using global::Common;

    internal class MaintenanceStatusNotification : global::Common.Mediating.IMediatorData
    {
        internal MaintenanceStatusNotification(SerialNumber serialNumber, MaintenanceOperationStatus status)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            SerialNumber = serialNumber;
            Status = status;
        }

        public SerialNumber SerialNumber { get; }

        public MaintenanceOperationStatus Status { get; }
    }
}
