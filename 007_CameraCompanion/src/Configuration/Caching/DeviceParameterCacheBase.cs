/*
 * Device cache whose values come from a device parameter name/value collection. An injected parser
 * turns that collection into a value and also lists the parameter names callers must request to
 * get it. Parsed values are stored under the serial number through the base cache.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    public abstract class DeviceParameterCacheBase<T> : DeviceCacheBase<T>, IDeviceParameterCache
    {
        private readonly IDeviceParameterParser<T> parameterParser;

        protected DeviceParameterCacheBase(
            IDeviceParameterParser<T> parameterParser,
            CameraCompanion.Common.Service.Cache.ITaskCache<SerialNumber, T> taskCache)
            : base(taskCache)
        {
            this.parameterParser = parameterParser;
        }

        /// <summary>
        /// Taken from the parser, so the parameter names requested always match the names the
        /// parser reads.
        /// </summary>
        public IReadOnlyList<string> RequestParameters => this.parameterParser.RequestParameters;

        /// <summary>
        /// A null collection is rejected before parsing. Otherwise the parsed value replaces the
        /// entry for this serial number through the base keyed overload.
        /// </summary>
        public void UpdateCachedValue(SerialNumber serialNumber, NameValueCollection parameters)
        {
            Parameter.RequiresNotNull(parameters);

            var value = this.parameterParser.ParseValue(parameters);
            this.UpdateCachedValue(serialNumber, value);
        }
    }
}
