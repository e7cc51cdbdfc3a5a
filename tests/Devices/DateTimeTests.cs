/*
 * Checks the date and time service over a simulated device: a time that was set reads back within
 * a minute, and an Operator cannot read the time from a device without the time-service API. The
 * current user's access level is set through the container before the service is used.
 */
namespace Tests.Devices
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Devices.Api;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.TimeSettings;
    using CameraCompanion.Sites.Access.User;
    using Xunit;

    /// <summary>
    /// The date and time service as the program registers it, over the Vapix date clients and the
    /// device host, for a device without the time-service API.
    /// </summary>
    public class DateTimeTests
    {
        /// <summary>
        /// A field initializer, so each test gets its own container, because xUnit creates a new
        /// class instance per test; an access level set in one test never carries into another.
        /// </summary>
        private readonly IContainer container = DevicesContainer.Build(
            b => b.RegisterType<NoApis>().As<IApiService>(),
            "CameraCompanion.Devices.TimeSettings.Private",
            "CameraCompanion.Sites.Access.User.Private.CameraUsers.Private");

        [Fact]
        public async Task TheTimeSetOnADeviceIsTheTimeReadBack()
        {
            var device = DevicesContainer.NewDevice(out _);
            var service = this.container.Resolve<IDateTimeService>();
            this.container.Resolve<ICurrentUserAccessLevelService>().CurrentUserAccessLevel = UserAccessLevel.Administrator;
            // A fixed UTC time far from the present, so a read of the host's own clock could not
            // pass the range check.
            var time = new DateTime(2030, 5, 6, 7, 8, 9, DateTimeKind.Utc);

            Assert.True(await service.SetDateTimeAsync(device, ProductType.Camera, time, CancellationToken.None));
            Assert.True((await service.GetDateTimeAsync(device, ProductType.Camera, CancellationToken.None)).TryGetResult(out var read));

            // The read time may run up to a minute past the set time, as the device clock keeps
            // going between the set and the get, but it may never be earlier.
            Assert.InRange(read - time, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        }

        [Fact]
        public async Task OnlyAnAdministratorReadsTheTimeWithoutTheTimeService()
        {
            var device = DevicesContainer.NewDevice(out _);
            this.container.Resolve<ICurrentUserAccessLevelService>().CurrentUserAccessLevel = UserAccessLevel.Operator;

            // ProductType.Device, read at the Operator level set above.
            var response = await this.container.Resolve<IDateTimeService>().GetDateTimeAsync(device, ProductType.Device, CancellationToken.None);

            // The service reports no result instead of throwing.
            Assert.False(response.TryGetResult(out _));
        }
    }
}
