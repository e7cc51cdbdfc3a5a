using System.Collections.Generic;
using System.Collections.Specialized;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Implemented by DeviceParameterCacheBase.
    /// </summary>
    public interface IDeviceParameterCache
    {
        IReadOnlyList<string> RequestParameters { get; }

        void UpdateCachedValue(SerialNumber serialNumber, NameValueCollection parameters);
    }
}
