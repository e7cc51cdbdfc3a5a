/*
 * Wraps the media error raised when a device's metadata stream cannot be set up.
 */
using System;

namespace CameraCompanion.Metadata.Private
{
    internal class FilterThreadCreationException : Exception
    {
        public FilterThreadCreationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
