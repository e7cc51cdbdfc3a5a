/*
 * Returns cached group info looked up by its concrete reference type T.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.GroupInfo
{
    internal interface IGroupInfoCache
    {
        T GetInfo<T>() where T : class, IGroupInfo;
    }
}
