namespace Tests.Sites
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Devices;
    using CameraCompanion.Sites.LogIn;
    using global::NorraRia.Communication.CommunicationAgents;
    using global::NorraRia.Devices;
    using Telvonex.Vapix;
    using Xunit;

    /// <summary>
    /// A current site whose session holds devices that the cloud knows, each at its address in the
    /// device host, with the product its agent reported from the device (Brand.ProdType and
    /// ProdShortName) and a camera's video sources (ImageSource.NbrOfSources) as its install wrote
    /// them, as logging in to the site gives them.
    /// </summary>
    internal static class SessionDevices
    {
        /// <summary>The devices' ids at the cloud, by serial number.</summary>
        public static async Task<Dictionary<string, string>> LogInWithDevicesAsync(this ProgramSession session, params (string Serial, string Address)[] devices)
        {
            var site = await session.CreateCurrentSiteAsync("Yard");
            var agent = await session.Resolve<ICommunicationAgentClient>().ClaimAgentAsync("agent-token", site.Id, site.OrganizationId, CancellationToken.None);
            var ids = new Dictionary<string, string>();
            foreach (var (serial, address) in devices)
            {
                var device = await session.Resolve<IDevicesClient>().AddDeviceAsync(serial, serial, address, new NetworkCredential("root", "pass"), agent.Data.Id, CancellationToken.None);
                var parameters = DeviceHost.Of(address).Parameters;
                await session.Service.ReportDeviceProductAsync(serial, parameters.GetValueOrDefault("Brand.ProdType"), parameters.GetValueOrDefault("Brand.ProdShortName"));
                // A camera's video sources, as its install wrote them to the cloud.
                if (int.TryParse(parameters.GetValueOrDefault("ImageSource.NbrOfSources"), out var sources))
                {
                    await session.Resolve<IDevicesClient>().UpdateDeviceAsync(device.Data.Id, site.Id, CancellationToken.None, videoSourceCount: sources);
                }
                ids[serial] = device.Data.Id;
            }

            Assert.Equal(LogInResult.Ok, await session.Resolve<ILogInService>().LogInAsync(site, CancellationToken.None).WaitAsync(System.TimeSpan.FromSeconds(20)));
            for (var i = 0; i < 200 && !devices.All(d => session.Resolve<IDeviceService>().IsSerialNumberInSession((global::Common.SerialNumber)d.Serial)); i++)
            {
                await Task.Delay(50);
            }

            return ids;
        }
    }
}
