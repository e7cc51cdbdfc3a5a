using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using Common;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// A cache plug-in for camera-specific data that is retrieved by parameters, but doesn't correspond
    /// 1:1 to the parameters requested. The data can be (parts of it) retrieved by different subsets of
    /// parameters at different points in time.
    /// </summary>
    public interface ICameraParameterCache : ICache<CameraId>
    {
        IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex);

        void UpdateCachedValue(CameraId cameraId, NameValueCollection parameters, uint videoSourceIndex);
    }
}
