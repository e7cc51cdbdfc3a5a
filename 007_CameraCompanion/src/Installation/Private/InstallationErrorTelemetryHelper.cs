/*
 * Sends an installation error telemetry event in the background, with details of the camera being
 * set up, the exception and an NVR's firmware version. SendInstallationError checks the error text
 * at once. It then builds the data and tracks it under the Install category on a thread-pool task,
 * so the caller does not wait for the NVR query. Each device and exception argument is optional
 * and adds its fields only when present.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard;
using CameraCompanion.Telemetry;
using Common.Telemetry;
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Installation.Private
{
    internal sealed class InstallationErrorTelemetryHelper : IInstallationErrorTelemetryHelper
    {
        private const string ExceptionType = "ExceptionType";
        private readonly INvrInfoClientWrapper nvrInfoClientWrapper;

        public InstallationErrorTelemetryHelper(INvrInfoClientWrapper nvrInfoClientWrapper)
        {
            this.nvrInfoClientWrapper = nvrInfoClientWrapper;
        }

        /// <inheritdoc cref="IInstallationErrorTelemetryHelper.SendInstallationError(string, TelemetryLabel, WizardDevice, Device, Exception)"/>
        public void SendInstallationError(string errorDetails, TelemetryLabel telemetryLabel, WizardDevice wizardDevice = null, Device nvrDevice = null, Exception exception = null)
        {
            errorDetails.RequiresNotNull();

            Task.Run(async () =>
            {
                TrackData data = await AddTrackDataAsync(errorDetails, wizardDevice, nvrDevice, exception);
                Track.Event(TelemetryCategory.Install, telemetryLabel, data);
            })
            .FailOnFaulted();
        }

        private async Task<TrackData> AddTrackDataAsync(
            string errorDetails,
            WizardDevice wizardDevice,
            Device nvrDevice,
            Exception exception)
        {
            // With no wizard device, the null-conditional accesses pass null for firmware, model
            // and serial number; the serial number goes through the anonymizing add.
            TrackData data = new TrackData()
                .AddFirmwareVersion(wizardDevice?.FirmwareVersion)
                .AddCameraModelName(wizardDevice?.ModelName)
                .AnonymizeAndAddSerialNumber(wizardDevice?.SerialNumber)
                .AddErrorDetails(errorDetails);

            if (exception != null)
            {
                // Records the exception's runtime type name, its full ToString text and its stack
                // trace as separate fields.
                data.Add(ExceptionType, exception.GetType().ToString());
                data.AddExceptionMessage(exception.ToString());
                data.AddExceptionStackTrace(exception.StackTrace);
            }

            if (nvrDevice != null)
            {
                string nvrFirmwareVersion = await GetNvrFirmwareVersionAsync(nvrDevice);
                data.AddNvrFirmwareVersion(nvrFirmwareVersion);
            }

            return data;
        }

        private async Task<string> GetNvrFirmwareVersionAsync(Device device)
        {
            try
            {
                // Uses CancellationToken.None, so the query is never cancelled from here; a
                // non-fatal failure yields an empty version and the event is still sent.
                return await nvrInfoClientWrapper.GetFirmwareVersionAsync(device, System.Threading.CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return string.Empty;
            }
        }
    }
}
