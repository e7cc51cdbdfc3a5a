using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// A cache plug-in for camera-specific data that is retrieved by parameters, but doesn't correspond
    /// 1:1 to the parameters requested. The data can be (parts of it) retrieved by different subsets of
    /// parameters at different points in time.
    /// </summary>
    public abstract class CameraParameterCacheBase<T> : CameraCacheBase<T>, ICameraParameterCache
    {
        /// <summary>
        /// The parser decides which parameters to request for a video source and how to build T
        /// from the response.
        /// </summary>
        private readonly ICameraParameterParser<T> parameterParser;

        protected CameraParameterCacheBase(ICameraParameterParser<T> parameterParser)
        {
            this.parameterParser = parameterParser;
        }

        public IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex)
        {
            return parameterParser.GetRequestParameters(videoSourceIndex);
        }

        /// <summary>
        /// The parsed value is stored under cameraId. The response may hold only part of the data,
        /// which this parser turns into a whole value. parameters must not be null.
        /// </summary>
        public void UpdateCachedValue(CameraId cameraId, NameValueCollection parameters, uint videoSourceIndex)
        {
            Parameter.RequiresNotNull(parameters);
            var value = parameterParser.ParseValue(parameters, videoSourceIndex);
            UpdateCachedValue(cameraId, value);
        }
    }
}
