/*
 * Checks that adding a user name the device already has updates that account instead of adding a
 * second one: the password changes but the group stays. The host's user list is read directly to
 * see the outcome.
 */
namespace Tests.Devices
{
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Users;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Users;
    using Xunit;

    /// <summary>
    /// The device user service as the program registers it, over the Vapix users client and the
    /// device host.
    /// </summary>
    public class DeviceUserTests
    {
        [Fact]
        public async Task AddingAKnownUserAgainChangesOnlyItsPassword()
        {
            var device = DevicesContainer.NewDevice(out var host);
            // The list comes from the host and is read after the calls, so it shows what the
            // service changed on the device.
            var accounts = host.Get<List<User>>();
            var users = DevicesContainer.Resolve<IDeviceUserService>("CameraCompanion.Devices.Users.Private", "CameraCompanion.Wrappers.Vapix.Users.Private");

            await users.AddOrUpdateUserAsync(device, new NetworkCredential("storage", "first"), UserGroup.Admin, CancellationToken.None);
            // The second call brings a different password and group; the assert shows that only
            // the password was taken.
            await users.AddOrUpdateUserAsync(device, new NetworkCredential("storage", "second"), UserGroup.ViewerActiveControl, CancellationToken.None);

            var user = Assert.Single(accounts, u => u.Name == "storage");
            Assert.Equal(("storage", "second", UserGroup.Admin), (user.Name, user.Password, user.UserGroup));
        }
    }
}
