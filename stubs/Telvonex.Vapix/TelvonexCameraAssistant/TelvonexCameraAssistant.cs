// Stand-in for the maker's Vapix API (Telvonex.Vapix.TelvonexCameraAssistant): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.TelvonexCameraAssistant
{
    public class AcaInfo
    {
        public static readonly AcaInfo NotSupported = new AcaInfo(false);

        public AcaInfo(bool supported)
        {
            this.Supported = supported;
        }

        public bool Supported { get; }
    }

    public interface IAcaClient
    {
        Task<AcaInfo> GetAcaInfoAsync(VapixDevice device, CancellationToken ct);
    }

    internal class AcaClient : IAcaClient
    {
        public Task<AcaInfo> GetAcaInfoAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load("AcaInfo", AcaInfo.NotSupported));
        }
    }
}
