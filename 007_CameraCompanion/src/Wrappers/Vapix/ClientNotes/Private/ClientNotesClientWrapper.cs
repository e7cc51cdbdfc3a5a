/*
 * Passes client-note requests through to the VAPIX client notes client after converting the
 * application Device into a VAPIX device, and keeps no state beyond the two injected services.
 * Storing a note forwards group, key and value unchanged. The support check forwards the user
 * group and returns the client's answer as is.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.ClientNotes;
using Telvonex.Vapix.Param;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.ClientNotes.Private
{
    internal class ClientNotesClientWrapper : IClientNotesClientWrapper
    {
        private readonly IClientNotesClient clientNotesClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ClientNotesClientWrapper(IClientNotesClient clientNotesClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.clientNotesClient = clientNotesClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// Group, key and value are not checked here, so whatever the caller passes reaches the
        /// client unchanged.
        /// </summary>
        public async Task StoreNoteAsync(Device device, string group, string key, string value, CancellationToken ct)
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await clientNotesClient.StoreNoteAsync(vapixDevice, group, key, value, ct);
        }

        public async Task<bool> SupportsClientNotesAsync(Device device, UserGroup userGroup, CancellationToken ct)
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await clientNotesClient.SupportsClientNotesAsync(vapixDevice, userGroup, ct);
        }
    }
}
