/*
 * Shows one device's tilt orientation along with the names of its cameras, with an async hook to
 * run on load.
 */
using CameraCompanion.Cameras.TiltOrientations.Private;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.TiltOrientations
{
    internal interface IDeviceTiltOrientationViewModel
    {
        TiltOrientationDevice TiltOrientationDevice { get; }
        string CameraNames { get; }
        TiltOrientation TiltOrientation { get; }
        Task OnLoadedAsync();
    }
}
