/*
 * Configuration exception that callers can catch separately from other exceptions; both the
 * message and the inner exception are optional.
 */
namespace CameraCompanion.Recordings.ActionRules
{
    using System;

    public class RepairableConfigurationException : Exception
    {
        public RepairableConfigurationException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
