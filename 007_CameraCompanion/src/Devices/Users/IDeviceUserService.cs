/*
 * Device user management: updates the root password with a bool result, adds or updates a user in
 * a group from network credentials, and removes a user by name.
 */
using Telvonex.Vapix.Users;
using Common;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Devices.Users
{
    public interface IDeviceUserService
    {
        Task<bool> UpdateRootUserAsync(Device device, DevicePassword password, CancellationToken ct);
        Task AddOrUpdateUserAsync(Device device, NetworkCredential credentials, UserGroup userGroup, CancellationToken ct);
        Task RemoveUserAsync(Device device, string userName, CancellationToken ct);
    }
}
