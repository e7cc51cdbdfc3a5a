/*
 * Recorder device registry, marked SingleInstance for dependency injection, with a read-only
 * collection and a try-get by serial number.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Common;

namespace CameraCompanion.Devices.Nvr
{
    [SingleInstance]
    public interface INvrService
    {
        IReadOnlyCollection<Device> Devices { get; }

        bool TryGetDevice(SerialNumber serialNumber, out Device device); 
    }
}
