/*
 * Declares user account management on a device. Callers can list all users, add a user from a
 * NetworkCredential with a user group, update a password by user name, and remove a user by name.
 */
using CameraCompanion.Devices;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Users;

namespace CameraCompanion.Wrappers.Vapix.Users
{
    public interface IUsersClientWrapper
    {
        Task UpdatePasswordAsync(Device device, string userName, global::Common.DevicePassword password, CancellationToken ct);
        /// <summary>
        /// primaryUserGroup is optional and defaults to PrimaryUserGroup.Undefined, so callers only
        /// have to supply the user group.
        /// </summary>
        Task AddUserAsync(
            Device device,
            NetworkCredential userCredential,
            UserGroup userGroup,
            CancellationToken ct,
            PrimaryUserGroup primaryUserGroup = PrimaryUserGroup.Undefined);
        Task<System.Collections.Generic.IEnumerable<User>> ListAllUsersAsync(Device device, CancellationToken ct);
        Task RemoveUserAsync(Device device, string userName, CancellationToken ct);
    }
}
