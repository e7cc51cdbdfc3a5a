/*
 * Declares the contract for a provider that hands out a device operation for one device, chosen by
 * serial number.
 */
namespace CameraCompanion.Devices.Firmware.Private.FirmwareTriggeredState
{
    /// <summary>
    /// Implemented by FirmwareTriggeredOperationProvider.
    /// </summary>
    using System;
    using Telvonex.Core.Logging;
    using CameraCompanion.Configuration.Operations;
    using CameraCompanion.Configuration.Operations.Private;
    using global::Common;
    using global::Common.Events;
    using global::Common.Mediating;

    internal interface IFirmwareTriggeredOperationProvider
    {
        /// <summary>
        /// Returns the operation for the device with this serial number.
        /// </summary>
        IDeviceOperation Create(SerialNumber serialNumber);
    }
}
