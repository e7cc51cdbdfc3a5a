#nullable enable

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Devices;
using CameraCompanion.SetupWizard;
using Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    using Properties = Telvonex.Vapix.Parameters.Properties;

    internal class TiltOrientationHelper : ITiltOrientationHelper
    {
        //The following parameters will have the values "no" and "1" when a camera tilt orientation has not yet been set.
        public static readonly ReadOnlyCollection<string> RequiredParameters = new ReadOnlyCollection<string>(
            new List<string>
            {
                Telvonex.Vapix.Parameters.System.CameraOrientationSet,
                Telvonex.Vapix.Parameters.Properties.Image.Dewarp,
            });

        /// <summary>
        /// Compared case-sensitively against the raw parameter value.
        /// </summary>
        private const string No = "no";

        /// <summary>
        /// Returns one entry per serial number, with the names of every camera sharing that serial.
        /// The query is lazy and runs each time it is enumerated.
        /// </summary>
        public IEnumerable<TiltOrientationDevice> BuildUnsetDevices(IEnumerable<WizardCamera> cameras)
        {
            cameras.RequiresNotNull();
            Log.Info("Checking tilt orientation");

            //Filter out the devices that have not yet had the Tilt Orientation set
            return cameras
                .Distinct((c1, c2) => c1.SerialNumber == c2.SerialNumber)
                .Where(IsNotConfigured)
                //Map from Local Device (from Camera Companion) to TiltOrientationDevice
                .Select(device => ToTiltOrientationDevice(device, cameras));
        }

        private static TiltOrientationDevice ToTiltOrientationDevice(Device device, IEnumerable<WizardCamera> allCameras)
        {
            return new TiltOrientationDevice(
                device.SerialNumber, allCameras.Where(c => c.SerialNumber == device.SerialNumber).Select(c => c.Name));
        }

        private static bool IsNotConfigured(WizardCamera device)
        {
            // A device needs setting only when the orientation flag is exactly "no" and a Dewarp
            // value exists.
            return device.Parameters[Telvonex.Vapix.Parameters.System.CameraOrientationSet] == No && !string.IsNullOrWhiteSpace(device.Parameters[Properties.Image.Dewarp]);
        }
    }
}
