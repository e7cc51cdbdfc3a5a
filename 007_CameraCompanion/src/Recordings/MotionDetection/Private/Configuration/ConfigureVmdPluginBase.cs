/*
 * Adapts a VMD configuration plugin that works on one concrete configuration type T to the untyped
 * IVmdConfiguration contract. Each subclass is bound to one InstalledVmd value and one type T, and
 * the two IsSupported overloads let a caller pick it either by installed VMD or by the runtime
 * type of a configuration object. GetAsync and SetAsync wrap the subclass's InternalGetAsync and
 * InternalSetAsync: reads are widened to the interface, and writes are type-checked before they
 * are handed down.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using CameraCompanion.Cameras;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Devices;

    internal abstract class ConfigureVmdPluginBase<T> : IConfigureVmdTypePlugin where T : class, IVmdConfiguration
    {
        /// <summary>
        /// The one installed VMD value this plugin answers for, compared with == in IsSupported.
        /// </summary>
        private readonly InstalledVmd supportedInstalledVmd;

        protected ConfigureVmdPluginBase(InstalledVmd supportedInstalledVmd)
        {
            this.supportedInstalledVmd = supportedInstalledVmd;
        }

        public bool IsSupported(InstalledVmd installedVmd)
        {
            return supportedInstalledVmd == installedVmd;
        }

        public bool IsSupported(IVmdConfiguration vmdConfiguration)
        {
            // The match is by runtime type, so an instance of a subclass of T also matches, and
            // null never does.
            return vmdConfiguration is T;
        }

        public async Task<ServiceResponse<IVmdConfiguration>> GetAsync(
            Camera camera, CancellationToken ct
        )
        {
            ServiceResponse<T> response = await InternalGetAsync(camera, ct);

            // A failed typed response becomes the shared FailedResponse, and a success is
            // rewrapped as the interface type.
            return response.TryGetResult(out T vmdConfiguration)
                ? new ServiceResponse<IVmdConfiguration>(vmdConfiguration)
                : ServiceResponse<IVmdConfiguration>.FailedResponse;
        }

        public async Task<bool> SetAsync(
            Camera camera, IVmdConfiguration vmdConfiguration, CancellationToken ct
        )
        {
            // A mismatched type is logged and reported as false rather than thrown.
            if (vmdConfiguration is T vmdConfig)
            {
                return await InternalSetAsync(camera, vmdConfig, ct);
            }

            Log.Error($"Incorrect VMD plugin used for {vmdConfiguration.GetType()}");
            return false;
        }

        /// <summary>
        /// Configuring works on a whole Device rather than a Camera and is left entirely to the
        /// subclass.
        /// </summary>
        public abstract Task<bool> ConfigureAsync(Device device, CancellationToken ct);

        protected abstract Task<ServiceResponse<T>> InternalGetAsync(
            Camera camera, CancellationToken ct
        );

        protected abstract Task<bool> InternalSetAsync(
            Camera camera, T vmdConfiguration, CancellationToken ct
        );
    }
}
