/*
 * Event type strings for organization creation and for users being added or deleted.
 */
namespace NorraRia.Event.Organization
{
    public static class OrganizationEventTypeConstants
    {
        public const string Created = "created";
        public const string UserDeleted = "userDeleted";
        public const string UserAdded = "userAdded";
    }
}
