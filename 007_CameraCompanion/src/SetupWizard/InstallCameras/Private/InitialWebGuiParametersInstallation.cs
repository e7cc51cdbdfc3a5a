/*
 * Reads two system flags from a device and writes "yes" for each one reported as exactly "no",
 * then waits five seconds through the delay service. A failed read returns at once with no write
 * and no wait. An empty change set also returns before the wait. A failed write is only logged and
 * still leads to the wait.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Parameters;
    using Common.Delay;
    using Devices;
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Wrappers.Vapix.Param;

    internal class InitialWebGuiParametersInstallation : IInitialWebGuiParametersInstallation
    {
        /// <summary>
        /// Five-second pause applied after every attempted write, successful or not.
        /// </summary>
        private static readonly TimeSpan WorkaroundDelay = TimeSpan.FromSeconds(5);
        private const string Yes = "yes";
        private const string No = "no";

        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IDelayService delayService;

        public InitialWebGuiParametersInstallation(IParamClientWrapper paramClientWrapper, IDelayService delayService)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.delayService = delayService;
        }

        public async Task SetParametersAsync(Device device, CancellationToken ct)
        {
            NameValueCollection parameters;
            try {
                parameters = await this.paramClientWrapper.GetParametersAsync(device, BuildGetParameters(), ct: ct);
            } catch (VapixException ex) {

                Log.Warn("Failed to get web GUI initial parameters {0}", ex);
                return;
            }

            try {
                NameValueCollection setParameters = BuildSetParameters(parameters);
                if (!setParameters.AllKeys.Any()) {
                    Log.Info("No parameters to set");
                    return;
                }

                await this.paramClientWrapper.SetParametersAsync(device, setParameters, ct);
                Log.Info("Parameters set");

            } catch (VapixException ex) {

                Log.Warn("Failed to set web GUI initial parameters {0}", ex);
            }

            // This is reached only after a write was attempted, because the early returns above
            // skip it. Cancellation of ct is left to the delay service.
            await this.delayService.WaitAsync(WorkaroundDelay, ct);

            Log.Info("Set parameters done");
        }

        /// <summary>
        /// Only an exact "no" triggers a change. A missing parameter (null) or any other value
        /// leaves that flag out of the collection.
        /// </summary>
        private static NameValueCollection BuildSetParameters(NameValueCollection parameters)
        {
            var collection = new NameValueCollection();
            if (parameters[System.CaptureModeSet] == No) {
                collection.Add(System.CaptureModeSet, Yes);
            }

            if (parameters[System.RootPwdSet] == No) {
                collection.Add(System.RootPwdSet, Yes);
            }

            return collection;
        }

        private static string[] BuildGetParameters()
        {
            return new[] { System.CaptureModeSet, System.RootPwdSet };
        }
    }
}
