/*
 * Declares the identifiers of four roles as GUID-formatted string constants, which are read by
 * name wherever they are referenced, so no instance is needed.
 */
namespace CameraCompanion.Wrappers.Connect.Folders.Private
{
    internal class RoleConstants
    {
        public const string ConnectAdministrator = "de9ead69-0abf-4185-9b63-f8f263736151";
        public const string Administrator = "db231d97-107c-4292-a036-78a491c2fe06";
        public const string Operator = "e7acfed7-4196-43a7-89b6-3512ebbeff19";
        public const string Viewer = "f7fe7e93-f741-4c06-bbc8-f4989d4d94d0";
    }
}
