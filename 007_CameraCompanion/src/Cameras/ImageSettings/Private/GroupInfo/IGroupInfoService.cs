/*
 * Asynchronously gives a per-camera IGroupInfoCache for typed group info lookups.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.ImageSettings.Private.GroupInfo
{
    internal interface IGroupInfoService
    {
        Task<IGroupInfoCache> GetGroupInfoCacheAsync(Camera camera);
    }
}
