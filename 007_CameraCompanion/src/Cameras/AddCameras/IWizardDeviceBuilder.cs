using System.Net;
using CameraCompanion.SetupWizard;

namespace CameraCompanion.Cameras.AddCameras
{
    /// <summary>
    /// Makes the setup wizard's device for one kind of discovered device.
    /// </summary>
    internal interface IWizardDeviceBuilder
    {
        WizardDevice Create(string name, NetworkCredential credential);
    }
}
