/*
 * An interface that declares no members of its own.
 */
namespace CameraCompanion.Sites.UserAccess.Private
{
    internal interface ISiteCollaboratorsViewModel
    {
    }
}
