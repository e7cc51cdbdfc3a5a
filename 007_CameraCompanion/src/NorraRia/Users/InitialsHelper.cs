namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// Support to get initials of first and last name.
    /// </summary>
    public static class InitialsHelper
    {
        /// <summary>
        /// Gets initials of given first and last name.
        /// </summary>
        /// <param name="firstName">The first name.</param>
        /// <param name="lastName">The last name.</param>
        /// <returns>The initials.</returns>
        public static string GetInitials(string firstName, string lastName)
        {
            // Both names are needed; if either is null, empty or whitespace the result is "?".
            if (string.IsNullOrWhiteSpace(firstName) || string.IsNullOrWhiteSpace(lastName))
            {
                return "?";
            }
            // For "anna" and "berg" this gives "AB". Callers pass trimmed names, so the first
            // character is never a space.
            return (firstName.Substring(0, 1) + lastName.Substring(0, 1)).ToUpperInvariant();
        }
    }
}
