/*
 * Reads and writes the in-device diagnostics opt-in flag for the current site through
 * IInDeviceDiagnosticsClient. Both methods need a current site from ISiteService. They turn a
 * missing site, an error response or a non-fatal exception into a failure result rather than
 * throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.InDeviceDiagnostics;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service;
using CameraCompanion.Sites;

namespace CameraCompanion.Configuration.SiteAnalytics.Private
{
    [SingleInstance]
    internal class SiteAnalyticsService : ISiteAnalyticsService
    {
        private readonly ISiteService siteService;
        private readonly IInDeviceDiagnosticsClient inDeviceDiagnosticsClient;

        public SiteAnalyticsService(ISiteService siteService, IInDeviceDiagnosticsClient inDeviceDiagnosticsClient)
        {
            this.siteService = siteService;
            this.inDeviceDiagnosticsClient = inDeviceDiagnosticsClient;
        }

        public async Task<bool> SetSiteAnalyticsAsync(bool enabled, CancellationToken ct)
        {
            // The log context lasts until the method returns.
            using var dummy = Log.CreateDisposableContext();
            if (!siteService.TryGetCurrentSite(out var site))
            {
                Log.Warn($@"Unable to get current site, cannot set site analytics to '{enabled}'");
                // Without a current site the client is never called.
                return false;
            }

            try
            {
                Log.Info($@"Setting site analytics for {site.Id} to '{enabled}'.");
                var response = await inDeviceDiagnosticsClient.SetOptInAsync(site.Id, enabled, ct);
                if (response.HasError)
                {
                    Log.Warn($@"Unable to change device diagnostics opt in value: '{response.ErrorInfo}'.");
                }
                // True only when the client call completed without HasError.
                return !response.HasError;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($@"Failed setting site analytics for {site.Id}. {e}.");
                return false;
            }
        }

        public async Task<ServiceResponse<bool>> GetSiteAnalyticsAsync(CancellationToken ct)
        {
            using var dummy = Log.CreateDisposableContext();
            if (!siteService.TryGetCurrentSite(out var site))
            {
                Log.Warn($@"Unable to get current site, cannot check IDD opt in state.");
                return ServiceResponse<bool>.FailedResponse;
            }

            try
            {
                var response = await inDeviceDiagnosticsClient.GetOptInAsync(site.Id, ct);
                // A null Data counts as failure and its ErrorInfo is logged; otherwise the result
                // wraps HasOptIn, which may be false.
                if (response.Data != null)
                {
                    return new ServiceResponse<bool>(response.Data.HasOptIn);
                }
                Log.Warn($@"Unable to get device diagnostics opt in value: '{response.ErrorInfo}'.");
                return ServiceResponse<bool>.FailedResponse;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($@"Unexpected error occurred when retrieving device diagnostics opt in value. {e}.");
                // This is the same FailedResponse returned for a missing site or a null Data, so
                // callers cannot tell these cases apart.
                return ServiceResponse<bool>.FailedResponse;
            }
        }
    }
}
