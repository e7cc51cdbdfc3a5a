/*
 * Editable device name, a command for changing it, and a Dispose method.
 */
using System.Windows.Input;

namespace CameraCompanion.Devices.Name.ViewModel
{
    internal interface IDeviceNameViewModel
    {
        string Name { get; set; }

        ICommand ChangeNameCommand { get; }

        void Dispose();
    }
}
