/*
 * Carries one collaborator and the kind of change made to it. CollaboratorViewModel filters these
 * by id and acts only on AddOrUpdate.
 */
using CameraCompanion.NorraRia.Users;

namespace CameraCompanion.Sites.UserAccess
{
	internal sealed class CollaboratorChangedNotification
	{
		public CollaboratorChangedNotification(Collaborator collaborator, CollaboratorChangeType collaboratorChangeType)
		{
			Collaborator = collaborator;
			CollaboratorChangeType = collaboratorChangeType;
		}

		public Collaborator Collaborator { get; }

		public CollaboratorChangeType CollaboratorChangeType { get; }
	}
}
