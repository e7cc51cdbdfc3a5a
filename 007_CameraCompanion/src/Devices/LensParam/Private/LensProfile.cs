/*
 * Holds a device's lens distortion parameters and caches them per serial number. LensProfileCache
 * fetches the five values through the lens parameter client and wraps them in an immutable
 * LensProfile. When the device answers with a protocol exception, it falls back to one shared
 * default profile. Reads go through the base class's cached lookup.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Media3D;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.LensParameters;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Configuration.Caching.Manual;
using Common;

namespace CameraCompanion.Devices.LensParam.Private
{
    internal class LensProfile : ILensProfile
    {
        public LensProfile(double radialDistortionX, double radialDistortionY, double radialDistortionZ, double opticalCenterX, double opticalCenterY)
        {
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
            // Vector holds the three radial distortion terms as x, y and z. It is built once from
            // the properties already assigned, so it always matches them.
            Vector = new Vector3D(RadialDistortionX, RadialDistortionY, RadialDistortionZ);
        }

        public double RadialDistortionX { get; }

        public double RadialDistortionY { get; }

        public double RadialDistortionZ { get; }

        public double OpticalCenterX { get; }

        public double OpticalCenterY { get; }

        public Vector3D Vector { get; }
    }
    
    [SingleInstance]
    internal class LensProfileCache: ManuallyRefreshedDeviceCachePluginBase<ILensProfile>, ILensProfileCache
    {
        /// <summary>
        /// One instance is shared by every device that falls back. LensProfile has only getters, so
        /// no caller can change it for others.
        /// </summary>
        private static readonly ILensProfile DefaultLensProfile = new LensProfile(
            -6.420883,
	        -12.270172,
		    662.20369,
		    1024.0,
		    1024.0);
        
        private readonly ILensParamClientWrapper lensParamClientWrapper;

        public LensProfileCache(
            ISimpleTaskCache<SerialNumber> taskCache,
            ILensParamClientWrapper lensParamClientWrapper) : base(taskCache)
        {
            this.lensParamClientWrapper = lensParamClientWrapper;
        }
        
        public override RefreshPriority RefreshPriority => RefreshPriority.High;
        
        public async Task<ILensProfile> GetLensProfileAsync(SerialNumber serial)
        {
            // Delegates to the base cache lookup; the two overrides below supply the fetched value
            // and the default value.
            return await GetCachedValueAsync(serial);
        }
        
        protected override async Task<ILensProfile> RetrieveValueFromDeviceAsync(Device device, CancellationToken ct)
        {
            try
            {
                var profile = await lensParamClientWrapper.GetVapixLensParamAsync(device, ct);
                return new LensProfile(
                    profile.RadialDistortionX,
                    profile.RadialDistortionY,
                    profile.RadialDistortionZ,
                    profile.OpticalCenterX,
                    profile.OpticalCenterY);
            }
            catch (VapixProtocolException ex)
            {
                // A protocol exception is treated as unsupported and replaced by the default
                // profile, so the caller gets a value instead of an error.
                Log.Debug($"Lens profile not supported for {device}, using default profile, {ex}");
                return GetDefaultValue(device.SerialNumber);
            }
            catch (VapixException e)
            {
                // Other Vapix failures are logged and rethrown by the bare throw, which keeps the
                // stack trace. Exceptions outside VapixException pass through without logging.
                Log.Warn($"Could not get lens profile for {device}, {e}");
                throw;
            }
        }

        protected override ILensProfile GetDefaultValue(SerialNumber serialNumber)
        {
            // The serial number is ignored, so every device gets the same default.
            return DefaultLensProfile;
        }
    }
}
