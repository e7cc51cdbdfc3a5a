/*
 * Builds the tilt orientation devices whose orientation is still unset from wizard cameras.
 */
using CameraCompanion.SetupWizard;
using System.Collections.Generic;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    internal interface ITiltOrientationHelper
    {
        IEnumerable<TiltOrientationDevice> BuildUnsetDevices(IEnumerable<WizardCamera> cameras);
    }
}
