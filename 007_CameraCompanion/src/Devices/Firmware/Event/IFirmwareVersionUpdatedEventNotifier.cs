/*
 * Exposes one observable stream of firmware version notifications; each subscriber gets the
 * notifications that the implementation pushes into it.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.Devices.Firmware.Event
{
    internal interface IFirmwareVersionUpdatedEventNotifier
    {
        IObservable<IFirmwareVersionUpdatedEventNotification> FirmwareVersionUpdatedEvent { get; }
    }
}
