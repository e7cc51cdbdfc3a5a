using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// Sorting extension for collaborator list.
    /// </summary>
    public static class CollaboratorExtensions
    {
        /// <summary>
        /// Orders the given list of collaborators by <see cref="UserAccessLevel"/>.
        /// </summary>
        /// <param name="collaborators">List of collaborators to be ordered by access level.</param>
        /// <returns>A new immutable list ordered by access level.</returns>
        public static IImmutableList<Collaborator> OrderByAccessLevel(this IEnumerable<Collaborator> collaborators)
        {
            // OrderBy is a stable sort, so collaborators at the same level keep their input order.
            // A level missing from the order list gets index -1 and sorts first.
            return collaborators
                .OrderBy(c => UserAccessLevelHelper.UserAccessLevelOrder.IndexOf(c.HighestAccessLevel))
                .ToImmutableList();
        }
    }
}
