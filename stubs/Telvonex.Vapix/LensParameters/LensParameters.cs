// Stand-in for the maker's Vapix API (Telvonex.Vapix.LensParameters): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.LensParameters
{
    /// <summary>The lens profile a device reports: radial distortion and optical centre.</summary>
    public class LensParam
    {
        public double RadialDistortionX { get; set; }

        public double RadialDistortionY { get; set; }

        public double RadialDistortionZ { get; set; }

        public double OpticalCenterX { get; set; }

        public double OpticalCenterY { get; set; }
    }

    public interface ILensParamClient
    {
        Task<LensParam> GetLensParamAsync(VapixDevice device, CancellationToken ct);
    }

    internal class LensParamClient : ILensParamClient
    {
        public Task<LensParam> GetLensParamAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<LensParam>("LensParam"));
        }
    }
}
