/*
 * Makes a device commit the firmware it is running and polls the device until it reports that
 * firmware committed. The whole operation shares one token, including the first check that the
 * fwmgr API exists; it fires after 30 seconds or when the caller cancels. Each round waits 3
 * seconds, sends a commit and then reads the status.
 */
namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private;

using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.FirmwareManagement;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices.Api;
using CameraCompanion.Wrappers.Vapix.FirmwareManagement;

internal class FirmwareCommitService : IFirmwareCommitService
{
    private readonly IApiService apiService;
    private readonly IFirmwareManagementClientWrapper firmwareManagementClientWrapper;
    private readonly IDelayService delayService;
    private readonly ITimeSource timeSource;
    private readonly TimeSpan timeBetweenFirmwareStatusCheck = TimeSpan.FromSeconds(3);
    private readonly TimeSpan statusCheckTimeout = TimeSpan.FromSeconds(30);

    public FirmwareCommitService(
        IApiService apiService,
        IFirmwareManagementClientWrapper firmwareManagementClientWrapper, // NOSONAR
        IDelayService delayService,
        ITimeSource timeSource)
    {
        this.apiService = apiService;
        this.firmwareManagementClientWrapper = firmwareManagementClientWrapper;
        this.delayService = delayService;
        this.timeSource = timeSource;
    }

    public async Task<bool> CommitCurrentFirmwareAsync(WizardDevice device, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device);

        // The 30-second budget spans every round, so with a 3-second wait per round only about ten
        // rounds can start before the token cancels the next wait or call.
        using var timeoutCts = this.timeSource.CreateCtsCanceledAfter(this.statusCheckTimeout);
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, ct);
        try
        {
            var supported = await this.apiService.IsApiAvailableAsync(device, "fwmgr", linkedCts.Token);
            if (!supported)
            {
                // A device without the fwmgr API has nothing to commit, so this counts as success.
                return true;
            }

            Log.Info($"Commit firmware and check firmware status for {device}.");
            FirmwareManagementStatus firmwareStatus;
            do
            {
                await this.delayService.WaitAsync(this.timeBetweenFirmwareStatusCheck, linkedCts.Token);
                // CommitFirmwareAsync logs and swallows a commit that fails with a protocol error,
                // so the loop still reads the status and retries on the next round.
                await CommitFirmwareAsync(device, linkedCts.Token);
                firmwareStatus = await this.firmwareManagementClientWrapper.GetFirmwareStatusAsync(device, linkedCts.Token);
            }
            while (!firmwareStatus.IsCommitted);

            Log.Info(
                $"Firmware {firmwareStatus.ActiveFirmwareVersion} was successfully committed to device {device}");
            return true;
        }
        catch (VapixException ex)
        {
            Log.Warn($"Firmware commit and status check: Failed to contact device. {ex}");
        }
        catch (OperationCanceledException)
        {
            Log.Warn($"Firmware commit and status check: timed out for {device}.");
        }

        // Reached after a device API error or after cancellation, whether from the 30-second
        // timeout or from the caller's token; each case is logged and gives false.
        return false;
    }

    /// <summary>
    /// Only VapixProtocolException is absorbed here; any other exception propagates to the caller.
    /// </summary>
    private async Task CommitFirmwareAsync(WizardDevice device, CancellationToken ct)
    {
        try
        {
            await this.firmwareManagementClientWrapper.CommitCurrentFirmwareAsync(device, ct);
        }
        catch (VapixProtocolException e)
        {
            Log.Info($"Device {device} not ready when trying to commit firmware. Error {e}. Retrying..");
        }
    }
}
