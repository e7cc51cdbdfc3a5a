/*
 * Stores a note under a group and key on a Device, and checks whether the device supports client
 * notes for a given user group.
 */
namespace CameraCompanion.Wrappers.Vapix.ClientNotes
{
    using CameraCompanion.Devices;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IClientNotesClientWrapper
    {
        Task StoreNoteAsync(Device device, string group, string key, string value, CancellationToken ct);

        Task<bool> SupportsClientNotesAsync(Device device, Telvonex.Vapix.Param.UserGroup userGroup, CancellationToken ct);
    }
}
