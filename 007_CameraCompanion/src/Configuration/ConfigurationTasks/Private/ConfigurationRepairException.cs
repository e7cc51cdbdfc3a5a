/*
 * Exception that carries only a message and adds no data or behavior of its own.
 */
namespace CameraCompanion.Configuration.ConfigurationTasks.Private
{
    using System;

    internal class ConfigurationRepairException : Exception
    {
        public ConfigurationRepairException(string message)
            : base(message)
        {
        }
    }
}
