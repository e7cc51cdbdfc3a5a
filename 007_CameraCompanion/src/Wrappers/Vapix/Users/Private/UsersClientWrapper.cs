/*
 * Manages user accounts on a camera through the VAPIX users client: changing a password, listing
 * users, and adding and removing a user. Each method converts the app's Device with the shared
 * converter and awaits a single client call with the caller's token, returning the client's result
 * where there is one. Adding is the only method that builds a client-side User object itself.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Users;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Common;

namespace CameraCompanion.Wrappers.Vapix.Users.Private
{
    class UsersClientWrapper : IUsersClientWrapper
    {
        private readonly IUsersClient usersClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public UsersClientWrapper(IUsersClient usersClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.usersClient = usersClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task UpdatePasswordAsync(Device device, string userName, DevicePassword password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            // The DevicePassword is turned into a string with ToString just before the call. The
            // user name is passed as given, with no check here.
            await this.usersClient.UpdatePasswordAsync(vapixDevice, userName, password.ToString(), ct);
        }

        public async Task<IEnumerable<User>> ListAllUsersAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            return await this.usersClient.ListAllUsersAsync(vapixDevice, ct);
        }

        public async Task AddUserAsync(Device device, NetworkCredential userCredential, UserGroup userGroup, CancellationToken ct, PrimaryUserGroup primaryUserGroup = PrimaryUserGroup.Root)
        {
             Parameter.RequiresNotNull(device, nameof(device));
             Parameter.RequiresNotNull(userCredential, nameof(userCredential));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // The User is built from the credential's name and password with the given group and
            // true as the third argument. The primary group defaults to Root when the caller omits
            // it.
            var user = new User(userCredential.UserName, userGroup, true, userCredential.Password, primarygroup: primaryUserGroup);

            // The fourth argument is fixed at false for every add made through this wrapper.
            await this.usersClient.AddUserAsync(vapixDevice, user, ct, false);
        }

        public async Task RemoveUserAsync(Device device, string userName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // Unlike the password update, the name is checked here, before the device is
            // converted.
            Parameter.RequiresNotNullOrWhiteSpace(userName, nameof(userName));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            await this.usersClient.RemoveUserAsync(vapixDevice, userName, ct);
        }
    }
}
