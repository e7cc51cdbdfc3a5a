using Telvonex.Core.Contracts;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    public class OrganizationUserEventNotification
    {
        
        public OrganizationUserEventNotification(string organizationId, string userId, EventType eventType)
        {
            // Both IDs must be non-blank, so a notification always names an organization and a
            // user.
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);
            Parameter.RequiresNotNullOrWhiteSpace(userId);

            OrganizationId = organizationId;
            UserId = userId;
            EventType = eventType;
        }

        /// <summary>Gets the ID of the organization that the changed user belongs to.</summary>
        public string OrganizationId { get; }

        /// <summary>Gets the ID of the user that has changed due to the the event.</summary>
        public string UserId { get; }

        public EventType EventType { get; }
    }
}
