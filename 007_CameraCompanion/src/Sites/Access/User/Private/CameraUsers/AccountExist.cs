/*
 * Where an account exists among cameras; Unknown is the default value.
 */
namespace CameraCompanion.Sites.Access.User.Private.CameraUsers
{
    enum AccountExist
    {
        Unknown,
        OnNoCameras,
        OnAllCameras,
        OnSomeCameras
    }
}
