using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Implemented by CameraParameterCacheBase.
    /// </summary>
    public interface ICameraParameterCache
    {
        IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex);

        void UpdateCachedValue(CameraId cameraId, NameValueCollection parameters, uint videoSourceIndex);
    }
}
