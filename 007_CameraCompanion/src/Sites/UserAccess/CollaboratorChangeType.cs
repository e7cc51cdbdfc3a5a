/*
 * Collaborator change kinds; AddOrUpdate, first, is the default.
 */
namespace CameraCompanion.Sites.UserAccess
{
    enum CollaboratorChangeType
    {
        AddOrUpdate,
        Delete
    }
}
