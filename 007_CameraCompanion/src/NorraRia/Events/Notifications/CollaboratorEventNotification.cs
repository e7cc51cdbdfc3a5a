namespace CameraCompanion.NorraRia.Events.Notifications
{
    public class CollaboratorEventNotification
    {
        /// <summary>
        /// Takes the values as given, with no null checks. Per IsPending, true means the invite has
        /// not yet been accepted.
        /// </summary>
        public CollaboratorEventNotification(string userId, string folderId, bool isPending, EventType eventType)
        {
            UserId = userId;
            FolderId = folderId;
            IsPending = isPending;
            EventType = eventType;
        }

        /// <summary>Gets the ID of the user that has been changed.</summary>
        public string UserId { get; }

        /// <summary>Gets the ID of the folder the collaborator has been added to or removed from.</summary>
        public string FolderId { get; }

        /// <summary>
        /// Gets a value indicating whether the collaborator has accepted the invite to collaborate in the specified folder. 
        /// If the value is <see langword="true"/>, the collaborator has not yet accepted.
        /// </summary>
        public bool IsPending { get; }
        
        public EventType EventType { get; }
    }
}
