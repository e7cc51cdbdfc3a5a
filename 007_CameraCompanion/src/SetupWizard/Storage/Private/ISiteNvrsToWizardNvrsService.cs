/*
 * Async conversion of a site's NVRs into WizardNvr items; it takes no arguments, so its input
 * comes from elsewhere.
 */
using CameraCompanion.Sites;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Telvonex.Firmware;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private
{
    interface ISiteNvrsToWizardNvrsService
    {
        Task<IEnumerable<WizardNvr>> GetWizardNvrsAsync();
    }
}
