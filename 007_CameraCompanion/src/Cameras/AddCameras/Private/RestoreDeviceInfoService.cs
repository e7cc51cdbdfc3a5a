/*
 * Decides whether a device needs a restore. Mini cameras, judged by hardware id, never do; for any
 * other device the answer is whether its user list contains a user named exactly AccAdmin.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.Users;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Users;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    internal class RestoreDeviceInfoService : IRestoreDeviceInfoService
    {
        private const string AccAdmin = "ACCAdmin";
        private readonly IUsersClientWrapper usersClientWrapper;

        public RestoreDeviceInfoService(IUsersClientWrapper usersClientWrapper)
        {
            this.usersClientWrapper = usersClientWrapper;
        }

        public async Task<bool> IsRestoreNeededAsync(Device device, HardwareId hardwareId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(hardwareId);

            if (HardwareSupport.IsMiniCamera(hardwareId))
            {
                // Mini cameras return before the user list is requested, so no call is made to
                // them.
                return await Task.FromResult(false);
            }

            var users = await usersClientWrapper.ListAllUsersAsync(device, ct);
            // The name match is exact and case-sensitive.
            return users.Any(u => u.Name == AccAdmin);
        }
    }
}
