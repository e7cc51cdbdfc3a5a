/*
 * Exception for storage configuration errors, passing an optional plain message and inner
 * exception straight to the base Exception.
 */
using System;

namespace CameraCompanion.Devices.Storage
{
    public class StorageConfigurationException: Exception
    {
        public StorageConfigurationException(string message = null, Exception innerException = null) 
            : base(message, innerException)
        {
        }
    }
}
