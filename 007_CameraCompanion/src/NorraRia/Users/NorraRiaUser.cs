using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// Class for holding information about NorraRia users.
    /// </summary>
    public class NorraRiaUser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorraRiaUser"/> class.
        /// </summary>
        /// <param name="id">The user invite id or user account id.</param>
        /// <param name="firstName">The user first name.</param>
        /// <param name="lastName">The user last name.</param>
        /// <param name="email">The user e-mail.</param>
        /// <param name="isPending">True if the user has not accepted the invitation.</param>
        public NorraRiaUser(string id, string firstName, string lastName, string email, bool isPending)
        {
            // Email is the only required field, since equality and hashing rely on it together
            // with Id.
            Parameter.RequiresNotNullOrWhiteSpace(email);
            Id = id;
            // Email and names are trimmed, so equality ignores surrounding whitespace but still
            // compares case.
            Email = email.Trim();
            IsPending = isPending;
            // Null names become empty strings, which gives "?" initials instead of a failure.
            FirstName = (firstName ?? string.Empty).Trim();
            LastName = (lastName ?? string.Empty).Trim();
            // Initials are computed once from the trimmed names and never change, since the object
            // is immutable.
            Initials = InitialsHelper.GetInitials(FirstName, LastName);
        }

        /// <summary>Gets collaborator invite or user id.</summary>
        public string Id { get; }

        /// <summary>Gets collaborator first name.</summary>
        public string FirstName { get; }

        /// <summary>Gets collaborator last name.</summary>
        public string LastName { get; }

        /// <summary>Gets collaborator email.</summary>
        public string Email { get; }

        /// <summary>If the user is pending.</summary>
        public bool IsPending { get; }

        /// <summary>First name and last name initials.</summary>
        public string Initials { get; }

        /// <summary>
        /// Equality operator. <c>True</c> if <paramref name="left"/> equals <paramref name="right"/>.
        /// </summary>
        /// <param name="left">First object to check for equality.</param>
        /// <param name="right">Second object to check for equality.</param>
        /// <returns><c>True</c> if equals, otherwise <c>false</c>.</returns>
        public static bool operator ==(NorraRiaUser left, NorraRiaUser right)
        {
            // object.Equals handles nulls, so comparing against null with == never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Inequality operator. <c>True</c> if <paramref name="left"/> does not equals <paramref name="right"/>.
        /// </summary>
        /// <param name="left">First object to check for equality.</param>
        /// <param name="right">Second object to check for equality.</param>
        /// <returns><c>True</c> if not equals, otherwise <c>false</c>.</returns>
        public static bool operator !=(NorraRiaUser left, NorraRiaUser right)
        {
            return !Equals(left, right);
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return $"Name: {FirstName} {LastName}, E-mail: {Email}";
        }

        /// <summary>Indicates whether this instance and a specified object are equal.</summary>
        /// <param name="obj">The object to compare with the current instance.</param>
        /// <returns><c>True</c> if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, <c>False</c>.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so a Collaborator never equals a plain
            // NorraRiaUser with the same Id and Email.
            return obj.GetType() == GetType() && Equals((NorraRiaUser)obj);
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal users hash alike; 397
            // spreads the Id bits before the XOR.
            return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ (Email != null ? Email.GetHashCode() : 0);
        }

        /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><c>True</c> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <c>False</c>.</returns>
        protected bool Equals(NorraRiaUser other)
        {
            // Only Id and Email count, compared ordinally; names and pending state are ignored.
            return string.Equals(Id, other.Id, StringComparison.Ordinal) && string.Equals(Email, other.Email, StringComparison.Ordinal);
        }
    }
}
