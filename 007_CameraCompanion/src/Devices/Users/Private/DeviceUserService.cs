/*
 * Manages user accounts on a device through the users client wrapper: it sets the default
 * account's password, adds or updates a named user, and removes a user. Each method first requires
 * a non-null device.
 */
using System.Threading;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Users;
using CameraCompanion.Credentials;
using CameraCompanion.Wrappers.Vapix.Users;

namespace CameraCompanion.Devices.Users.Private
{
    internal class DeviceUserService : IDeviceUserService
    {
        private readonly IUsersClientWrapper usersClientWrapper;

        public DeviceUserService(IUsersClientWrapper usersClientWrapper)
        {
            this.usersClientWrapper = usersClientWrapper;
        }

        public async Task<bool> UpdateRootUserAsync(Device device, DevicePassword password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            Log.Info("Updating root credentials");
            try
            {
                await usersClientWrapper.UpdatePasswordAsync(device, DefaultCredentials.TelvonexUserName, password, ct);
                return true;
            }
            catch(VapixException e)
            {
                Log.Warn($"Failed to update root user on: {device}, error: {e}");
                return false;
            }
        }

        public async Task AddOrUpdateUserAsync(Device device, NetworkCredential credentials, UserGroup userGroup, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(credentials);

            Log.Info($"Adding or updating user {credentials.UserName} on {device}.");

            // Listing the users first decides whether to update an existing user or add a new one.
            var users = await usersClientWrapper.ListAllUsersAsync(device, ct);

            // Names match by ordinal, case-sensitive comparison, so an existing "Admin" does not
            // match "admin" and a second user is added.
            if(users.Any(u => u.Name.Equals(credentials.UserName, System.StringComparison.Ordinal)))
            {
                Log.Debug($"Updating user {credentials.UserName} on {device}.");

                // An existing user keeps its group, because userGroup is used only when a user is
                // added.
                await usersClientWrapper.UpdatePasswordAsync(device, credentials.UserName,
                    DevicePassword.FromString(credentials.Password), ct);
            }
            else
            {
                Log.Debug($"Adding user {credentials.UserName} with group {userGroup} on {device}.");
                await usersClientWrapper.AddUserAsync(device, credentials, userGroup, ct);
            }
        }

        public async Task RemoveUserAsync(Device device, string userName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(userName);

            Log.Info($"Removing user {userName} on {device}.");

            // Unlike UpdateRootUserAsync, failures here are not caught and reach the caller.
            await usersClientWrapper.RemoveUserAsync(device, userName, ct);

        }
    }
}
