using System.Collections.Immutable;
using Telvonex.Core;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// Collaborator holding information about a site collaborator.
    /// </summary>
    public class Collaborator : NorraRiaUser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Collaborator"/> class.
        /// </summary>
        /// <param name="id">The collaborator invite/user id.</param>
        /// <param name="firstName">The collaborator first name.</param>
        /// <param name="lastName">The collaborator last name.</param>
        /// <param name="email">The collaborator email.</param>
        /// <param name="isPending">True if collaborator has not accepted the invite.</param>
        /// <param name="accessLevels">The access level of the collaborator for a site.</param>
        public Collaborator(string id, string firstName, string lastName, string email, bool isPending,
            IImmutableList<UserAccessLevel> accessLevels)
            : base(id, firstName, lastName, email, isPending)
        {
            // The list is stored as given, with no copy or null check. HighestAccessLevel reads it
            // each time it is asked.
            AccessLevels = accessLevels;
        }

        /// <summary>
        /// Returns the highest <see cref="UserAccessLevel"/> contained in <see cref="AccessLevels"/>.
        /// </summary>
        public UserAccessLevel HighestAccessLevel => UserAccessLevelHelper.GetHighestAccessLevel(AccessLevels);

        /// <summary>
        /// Gets all access levels the user has.
        /// </summary>
        public IImmutableList<UserAccessLevel> AccessLevels { get; }
        
        /// <summary>
        /// Method for creating a new collaborator with some changes.
        /// </summary>
        /// <param name="id">The collaborator invite/user id (Optional).</param>
        /// <param name="firstName">The collaborator first name (Optional).</param>
        /// <param name="lastName">The collaborator last name (Optional).</param>
        /// <param name="email">The collaborator email (Optional).</param>
        /// <param name="isPending">True if collaborator has not accepted the invite (Optional).</param>
        /// <param name="accessLevels">The access level of the collaborator for a site (Optional).</param>
        /// <returns>The new <see cref="Collaborator"/>.</returns>
        public Collaborator With(With<string> id = default,
                                                 With<string> firstName = default,
                                                 With<string> lastName = default,
                                                 With<string> email = default,
                                                 With<bool> isPending = default,
                                                 With<IImmutableList<UserAccessLevel>> accessLevels = default)
            => new Collaborator(id.Or(Id), firstName.Or(FirstName), lastName.Or(LastName), email.Or(Email),
                isPending.Or(IsPending), accessLevels.Or(AccessLevels));
    }
}
