/*
 * A WPF ICommand type that adds no members of its own.
 */
using System.Windows.Input;

namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    internal interface IRemoveDeviceCommand : ICommand
    {
    }
}
