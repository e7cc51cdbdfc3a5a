/*
 * Event type strings for role creation and deletion events.
 */
namespace NorraRia.Event.Role
{
    public static class RoleEventTypeConstants
    {
        public const string RoleDeleted = "roleDeleted";
        public const string RoleCreated = "roleCreated";
    }
}
