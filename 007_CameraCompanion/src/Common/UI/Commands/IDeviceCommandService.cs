/*
 * Decides whether a device command can run from registered device, camera and custom predicates,
 * and publishes each change of that answer.
 */
using System;
using System.Threading.Tasks;
using CameraCompanion.Cameras.Status;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace CameraCompanion.Common.UI.Commands
{
    internal interface IDeviceCommandService
    {
        IObservable<bool> CanExecuteChanged { get; }

        /// <summary>
        /// Gives the current answer, as opposed to the stream above.
        /// </summary>
        bool CanExecute();

        /// <summary>
        /// Each registration returns a service, so registrations can be chained.
        /// </summary>
        IDeviceCommandService RegisterDevicePredicate( Predicate<DeviceConfigurationStatusNotification> deviceStatus);

        IDeviceCommandService RegisterCameraPredicate( Predicate<CameraConfigurationStatusNotification> cameraStatus);

        /// <summary>
        /// Custom predicates are asynchronous, unlike the status predicates.
        /// </summary>
        IDeviceCommandService RegisterCustomPredicate(Func<Task<bool>> predicate);
    }
}
