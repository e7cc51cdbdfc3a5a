/*
 * Holds a collaborator event's folder and its from and to user records. None of the three is
 * marked required, so any of them may be null.
 */
using NorraRia.Event.Folder;

namespace NorraRia.Event.Collaborator
{
    public class CollaboratorDataDto
    {
        public CollaboratorDataDto(FolderDataDto folder, EventUserRootDto from, EventUserRootDto to)
        {
            Folder = folder;
            From = from;
            To = to;
        }

        public FolderDataDto Folder { get; }

        public EventUserRootDto From { get; }

        public EventUserRootDto To { get; }
    }
}
