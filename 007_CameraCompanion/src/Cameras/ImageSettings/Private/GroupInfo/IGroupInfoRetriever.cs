/*
 * Asynchronously fetches one camera's group info as an IGroupInfo.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.ImageSettings.Private.GroupInfo
{
    internal interface IGroupInfoRetriever
    {
        Task<IGroupInfo> RetrieveInfoAsync(Camera camera);
    }
}
