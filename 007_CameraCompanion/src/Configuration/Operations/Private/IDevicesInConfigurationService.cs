/*
 * Keeps a collection of serial numbers through Add and Remove, and Get returns the current entries
 * as an enumerable.
 */
using System.Collections.Generic;
using Common;

namespace CameraCompanion.Configuration.Operations.Private
{
    /// <summary>
    /// Implemented by DevicesInConfigurationService.
    /// </summary>
    internal interface IDevicesInConfigurationService
    {
        void Add(SerialNumber serialNumber);

        void Remove(SerialNumber serialNumber);

        IEnumerable<SerialNumber> Get();
    }
}
