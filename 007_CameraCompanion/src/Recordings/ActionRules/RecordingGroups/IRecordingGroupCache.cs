/*
 * Returns cached recording groups from a device, either all groups or only those for one camera.
 * It also returns a camera's retention time as a whole number of days.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Telvonex.Vapix.Recordings.RecordingGroups;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups
{
    internal interface IRecordingGroupCache
    {
        Task<IImmutableList<RecordingGroup>> GetAsync(Device onDevice);
        Task<IImmutableList<RecordingGroup>> GetAsync(Device onDevice, Camera camera);
        Task<int> GetRetentionTimeInDaysAsync(Device onDevice, Camera camera);
    }
}
