/*
 * A WPF ICommand for camera removal, adding no members.
 */
using System.Windows.Input;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal interface IRemoveCameraCommand : ICommand
    {
    }
}
