/*
 * Gathers AddDeviceInfo for a device, choosing the source by product type: PritaRo devices go to
 * the NVR retriever and all others to the device configuration service. If the device reports that
 * no user is set up yet, an admin user is created on it with the default credential. The lookup is
 * then repeated once with that default credential instead of the caller's.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Users;
using Common;
using CameraCompanion.Cameras.AddCameras.Private.Nvr;
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix.Users;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    internal class AddDeviceInfoRetriever : IAddDeviceInfoRetriever
    {
        private readonly IDeviceConfigurationService deviceConfigurationService;
        private readonly INvrInfoRetriever nvrInfoRetriever;
        private readonly IUsersClientWrapper usersClientWrapper;
        private readonly IDeviceFactory deviceFactory;

        public AddDeviceInfoRetriever(IDeviceConfigurationService deviceConfigurationService, INvrInfoRetriever nvrInfoRetriever, IUsersClientWrapper usersClientWrapper, IDeviceFactory deviceFactory)
        {
            this.deviceConfigurationService = deviceConfigurationService;
            this.nvrInfoRetriever = nvrInfoRetriever;
            this.usersClientWrapper = usersClientWrapper;
            this.deviceFactory = deviceFactory;
        }

        /// <summary>
        /// Only the credential is checked here. A UserSetupRequiredException from the first attempt
        /// starts the setup path, and any other exception propagates unchanged. The retry is not
        /// wrapped, so a second UserSetupRequiredException reaches the caller rather than looping.
        /// </summary>
        public async Task<AddDeviceInfo> GetAsync(SerialNumber serialNumber, NetworkCredential credential, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(credential);

            try
            {
                return await InternalDeviceInfoAsync(serialNumber, credential, productType, ct);
            }
            catch (UserSetupRequiredException)
            {
                Log.Info($"User setup required for {serialNumber}. Performing setup.");
                return await SetupRootUserAndRetryAsync(serialNumber, productType, ct);
            }
        }

        private async Task<AddDeviceInfo> InternalDeviceInfoAsync(SerialNumber serialNumber, NetworkCredential credential, ProductType productType, CancellationToken ct)
        {
            AddDeviceInfo results;
            // Whatever either "Try" call returns, including its result on failure, is passed back
            // unchanged.
            if (productType == CameraCompanion.Devices.ProductInfo.ProductType.PritaRo)
            {
                results = await nvrInfoRetriever.TryGetNvrDeviceInfoAsync(serialNumber, credential, ct);
            }
            else
            {
                results = await deviceConfigurationService.TryGetDeviceConfigurationAsync(serialNumber, credential, ct);
            }

            return results;
        }

        private async Task<AddDeviceInfo> SetupRootUserAndRetryAsync(SerialNumber serialNumber, ProductType productType, CancellationToken ct)
        {
            // The user must exist before the retry, since the retry logs in with the same default
            // credential; the device object for the call is created by the factory from the serial
            // number.
            await usersClientWrapper.AddUserAsync(deviceFactory.Create(serialNumber), DefaultCredentials.DefaultNetworkCredential, UserGroup.AdminGroup, ct);
            return await InternalDeviceInfoAsync(serialNumber, DefaultCredentials.DefaultNetworkCredential, productType, ct);
        }
    }
}
