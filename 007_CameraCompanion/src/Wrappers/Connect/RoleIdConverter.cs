/*
 * Maps role identifier strings to UserAccessLevel values and back, with both switches using the
 * same three string constants, so Administrator, Operator and Viewer each survive a round trip
 * unchanged.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Wrappers.Connect
{
    internal static class RoleIdConverter
    {
        /// <summary>
        /// Matching is an exact, case-sensitive string comparison, so a null, differently cased or
        /// unlisted identifier falls to the default branch and yields Unknown instead of throwing.
        /// </summary>
        public static UserAccessLevel ToUserAccessLevel(string roleId)
        {
            switch (roleId)
            {
                case "db231d97-107c-4292-a036-78a491c2fe06": return UserAccessLevel.Administrator;
                case "e7acfed7-4196-43a7-89b6-3512ebbeff19": return UserAccessLevel.Operator;
                case "f7fe7e93-f741-4c06-bbc8-f4989d4d94d0": return UserAccessLevel.Viewer;
                default: return UserAccessLevel.Unknown;
            }
        }

        /// <summary>
        /// Only the three concrete levels have identifiers; Unknown and any other enum value throw
        /// the exception built by Asserter.FailException, so callers must resolve Unknown before
        /// converting.
        /// </summary>
        public static string ToRoleId(UserAccessLevel accessLevel)
        {
            switch (accessLevel)
            {
                case UserAccessLevel.Administrator: return "db231d97-107c-4292-a036-78a491c2fe06";
                case UserAccessLevel.Operator: return "e7acfed7-4196-43a7-89b6-3512ebbeff19";
                case UserAccessLevel.Viewer: return "f7fe7e93-f741-4c06-bbc8-f4989d4d94d0";
                case UserAccessLevel.Unknown: throw Asserter.FailException($"Unable to convert {accessLevel} to a roleId in NorraRia");
                default: throw Asserter.FailException($"Unable to convert {accessLevel} to a roleId in NorraRia");
            }
        }
    }
}
