/*
 * Locks device serial numbers asynchronously, one or several in a single call, each call yielding
 * a disposable handle.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices
{
    internal interface IDeviceSerialLocker
    {
        Task<IDisposable> LockAsync(IEnumerable<SerialNumber> serialNumbers);

        Task<IDisposable> LockAsync(SerialNumber serialNumber);
    }
}
