/*
 * A cache keyed by serial number that names the parameters to request and stores the values
 * fetched for them.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using CameraCompanion.Cameras;
using Common;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Configuration.Caching
{
    public interface IDeviceParameterCache : ICache<SerialNumber>
    {
        IReadOnlyList<string> RequestParameters { get; }

        void UpdateCachedValue(SerialNumber serialNumber, NameValueCollection parameters);
    }
}
