/*
 * Declares an async command that also reports, by serial number, whether a device has Vmd
 * capabilities.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Common;

namespace CameraCompanion.Recordings.MotionDetection
{
    public interface IOpenVmdSettingsCommand : IAsyncCommand
    {
        Task<bool> HasVmdCapabilitiesAsync(SerialNumber serialNumber);
    }
}
