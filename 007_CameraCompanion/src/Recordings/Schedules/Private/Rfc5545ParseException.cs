/*
 * Exception that the schedule converters throw when calendar text cannot be read; the inner
 * exception is optional.
 */
using System;

namespace CameraCompanion.Recordings.Schedules.Private
{
    [Serializable]
    class Rfc5545ParseException : Exception
    {
        public Rfc5545ParseException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
