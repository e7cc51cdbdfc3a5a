using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix.ClientNotes;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Param;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    /// <summary>
    /// Stores client notes that tell the device to skip its first-run wizard; any failure is logged
    /// and never fails the installation.
    /// </summary>
    internal class AcaWizardConfigurator : IAcaWizardConfigurator
    {
        private const string ClientNotesGroup = "ACA";
        private const string ClientNotesKeySkipWizard = "skip_wizard";
        private const string ClientNotesValue = "yes";

        private const string ClientNotesKeyDateAndTime = "System.NetworkDateAndTime";
        private readonly IClientNotesClientWrapper clientNotesClientWrapper;

        public AcaWizardConfigurator(IClientNotesClientWrapper clientNotesClientWrapper)
        {
            this.clientNotesClientWrapper = clientNotesClientWrapper;
        }

        public async Task ConfigureWizardToBeSkippedAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            bool isAvailable;
            // An NVR is taken to support client notes without asking it.
            if (productType == ProductType.PritaRo)
            {
                isAvailable = true;
            }
            else
            {
                try
                {
                    // The probe ignores the caller's token, so it can still run after the install
                    // time has been used up.
                    isAvailable = await this.clientNotesClientWrapper.SupportsClientNotesAsync(device, UserGroup.ADMIN, CancellationToken.None); // Do not reuse ct, activate against a device will take a long time if we have used all the time
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // Any non-fatal error during the probe is treated as no support, and the step
                    // is skipped.
                    Log.Warn($"Could not check if client notes are supported on {device}. Exception: {ex}");

                    // Not supported by device or another bad error, Skip this step
                    return;
                }
            }

            if (isAvailable)
            {
                Log.Info($"{device} supports client notes, setting skip wizard and date and time parameter.");

                // Both notes are written at once and share one catch, so a failure in either is
                // logged once and the other may already be stored.
                try
                {
                    // Ignore cancellation since we have already verified if client notes is supported
                    await Task.WhenAll(
                        this.clientNotesClientWrapper.StoreNoteAsync(device, ClientNotesGroup, ClientNotesKeySkipWizard, ClientNotesValue, CancellationToken.None),
                        this.clientNotesClientWrapper.StoreNoteAsync(device, ClientNotesGroup, ClientNotesKeyDateAndTime, ClientNotesValue, CancellationToken.None));
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // Not Critical failure, the camera can continue being used, do not fail the installation because of this
                    Log.Warn($"Could not store note on {device}. Exception: {ex}");
                }
            }
        }
    }
}
