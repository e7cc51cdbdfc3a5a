/*
 * Exposes a read-only ConnectionStatus from a view model that is disposable.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    using CameraCompanion.Devices.DeviceConnection;
    using System;

    internal interface IConnectionStatusViewModel : IDisposable
    {
        ConnectionStatus ConnectionStatus { get; }
    }
}
