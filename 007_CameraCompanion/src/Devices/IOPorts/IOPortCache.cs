/*
 * Caches each device's IO port list by serial number. The shared parameter-cache base produces the
 * list through IOPortParamParser, and an empty list is the fallback value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices.IOPorts.Private;
using Common;

namespace CameraCompanion.Devices.IOPorts
{
    [SingleInstance]
    internal class IOPortCache : DeviceParameterCacheBase<IReadOnlyList<IOPort>>, IIOPortCache
    {
        public IOPortCache(
            IOPortParamParser ioPortParamParser,
            ITaskCache<SerialNumber, IReadOnlyList<IOPort>> taskCache)
            : base(ioPortParamParser, taskCache)
        {
        }

        public Task<IReadOnlyList<IOPort>> GetIOPortsAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        protected override IReadOnlyList<IOPort> GetDefaultValue(SerialNumber serialNumber)
        {
            // An empty list here means the device has no ports, so IOSupportService reports no IO
            // support for it.
            return Enumerable.Empty<IOPort>().ToList().AsReadOnly();
        }
    }
}
