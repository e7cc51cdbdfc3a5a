/*
 * Ranks user access levels from Administrator down to Unknown, and picks the highest level found
 * in a collection.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CameraCompanion.Sites.Access.User
{
    public static class UserAccessLevelHelper
    {
        /// <summary>
        /// Ordered from highest to lowest access; GetHighestAccessLevel checks the levels in this
        /// same order.
        /// </summary>
        public static readonly IImmutableList<UserAccessLevel> UserAccessLevelOrder = ImmutableArray.Create(UserAccessLevel.Administrator, UserAccessLevel.Operator, UserAccessLevel.Viewer, UserAccessLevel.Unknown);

        /// <summary>
        /// For example, {Viewer, Operator} gives Operator. An empty input, or one holding only
        /// Unknown, gives Unknown. Each Contains call may enumerate the sequence again, for up to
        /// three passes.
        /// </summary>
        public static UserAccessLevel GetHighestAccessLevel(this IEnumerable<UserAccessLevel> accessLevels)
        {
            // Highest access level
            if (accessLevels.Contains(UserAccessLevel.Administrator))
            {
                return UserAccessLevel.Administrator;
            }

            if (accessLevels.Contains(UserAccessLevel.Operator))
            {
                return UserAccessLevel.Operator;
            }

            if (accessLevels.Contains(UserAccessLevel.Viewer))
            {
                return UserAccessLevel.Viewer;
            }

            return UserAccessLevel.Unknown;
        }
    }
}
