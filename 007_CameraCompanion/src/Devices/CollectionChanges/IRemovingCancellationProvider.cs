/*
 * Creates a CancellationTokenSource for one device serial number or one camera id. Each call
 * returns a new source, which is IDisposable, so the receiver should dispose it when done.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Threading;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Devices.CollectionChanges
{
    /// <summary>
    /// Implemented by RemovingCancellationProvider.
    /// </summary>
    internal interface IRemovingCancellationProvider
    {
        CancellationTokenSource Create(SerialNumber serialNumber);

        CancellationTokenSource Create(CameraId cameraId);
    }
}
