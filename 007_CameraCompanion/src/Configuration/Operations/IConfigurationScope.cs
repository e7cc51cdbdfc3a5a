using System;
using Common;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Implemented by ConfigurationScope.
    /// </summary>
    internal interface IConfigurationScope
    {
        IDisposable Begin(SerialNumber serialNumber);
    }
}
