namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// Parse throws an UnknownVeventTypeException for unimplemented event types, while TryParse
    /// returns null instead; choose the method by whether the caller can tolerate a missing event.
    /// </summary>
    internal interface IRfc5545VeventConverter
    {
        /// <summary>
        /// Build the RFC 5545 event string of a C# scheme.
        /// </summary>
        /// <param name="vevent"><see cref="Vevent"/> to create event for.</param>
        /// <returns>
        /// Returns an RFC 5545 compliant string of <see cref="Vevent"/>.
        /// </returns>
        string BuildString(Vevent vevent);

        /// <summary>
        /// Parse an RFC 5545 (or actually just a subset of it) event and
        /// throw and exception if not possible.
        /// </summary>
        /// <param name="vevent"> RFC 5545 event <see cref="string"/>.</param>
        /// <returns>
        /// Parsed <see cref="Vevent"/> object.
        /// </returns>
        /// <exception cref="UnknownVeventTypeException">
        /// The event is of an unimplemented type. The one error when parsing
        /// that shouldn't probably just be ignored.
        /// </exception>
        Vevent Parse(string vevent);

        /// <summary>
        /// Parse an RFC 5545 event and return null on none successful parse.
        /// </summary>
        /// <param name="rfc5545Vevent">RFC 5545 event string, must be valid.</param>
        /// <returns>
        /// <see cref="Vevent"/> if successful, otherwise <see langword="null"/>.
        /// </returns>
        Vevent TryParse(string rfc5545Vevent);
    }
}
