/*
 * A disposable view model type that declares no further members.
 */
using System;
namespace CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Status
{
    internal interface IDeviceStatusViewModel : IDisposable
    {
    }
}
