/*
 * Immutable carrier of an organization ID and an event type. The constructor rejects a null, empty
 * or whitespace ID.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    internal sealed class OrganizationEventNotification
    {
        public OrganizationEventNotification(string organizationId, EventType eventType)
        {
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);

            OrganizationId = organizationId;
            EventType = eventType;
        }

        public string OrganizationId { get; }

        public EventType EventType { get; }
    }
}
