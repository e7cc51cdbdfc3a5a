/*
 * Polls in the background for application updates and for a minimum required version, and tells
 * the user about both. StartAsync loops until cancelled. Each pass asks the update manager wrapper
 * to check for and apply an update, and if one is found it shows a notification and marks the
 * outdated-version view model as pending. It then compares the file version with a minimum read
 * from a local file or a fixed web address. The outdated-version dialog appears only when the
 * version is too old and an update is pending. Each pass ends with a wait of the configured number
 * of minutes, and a zero interval turns the loop off.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationUpdate.Private.OutdatedVersion;
using CameraCompanion.ApplicationUpdate.Private.ProductUpdates;
using CameraCompanion.ApplicationWindow.NotificationBar;
using CameraCompanion.Common.Delay;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Squirrel;
using Common.Extensions;
using Common.Net;
using Common.Telemetry;
using Newtonsoft.Json;

namespace CameraCompanion.ApplicationUpdate.Private
{
    [SingleInstance]
    internal class PeriodicUpdateChecker : IPeriodicUpdateChecker
    {
        private readonly TimeSpan pollingInterval;
        private readonly IOutdatedVersionViewModel outdatedVersionViewModel;
        private readonly IProductVersionProvider versionProvider;
        private readonly IDelayService delayService;
        private readonly IUpdateManagerWrapper updateManagerWrapper;
        private readonly IUpdateAvailableNotificationViewModel updateNotificationViewModel;
        private readonly INotificationBarService notificationBarService;
        private readonly IViewService viewService;
        private readonly IHttpClientWrapper clientWrapper;
        private readonly IMinimumApplicationVersionSettings minimumApplicationVersionSettings;
        private readonly string versionInfoSource;

        public PeriodicUpdateChecker(
            IProductVersionProvider versionProvider,
            IDelayService delayService,
            IUpdateManagerWrapper updateManagerWrapper,
            IAutomaticCheckForUpdateSettings automaticCheckForUpdateSettings,
            IUpdateAvailableNotificationViewModel updateNotificationViewModel,
            IMinimumApplicationVersionSettings minimumApplicationVersionSettings,
            INotificationBarService notificationBarService,
            IViewService viewService,
            IOutdatedVersionViewModel outdatedVersionViewModel,
            IHttpClientWrapper clientWrapper)
        {
            this.versionProvider = versionProvider;
            this.delayService = delayService;
            this.updateManagerWrapper = updateManagerWrapper;
            this.updateNotificationViewModel = updateNotificationViewModel;
            this.notificationBarService = notificationBarService;
            this.viewService = viewService;
            this.outdatedVersionViewModel = outdatedVersionViewModel;
            this.clientWrapper = clientWrapper;
            this.minimumApplicationVersionSettings = minimumApplicationVersionSettings;
            // The minutes are read once here, so later changes to the settings do not alter the
            // interval of a loop that is already running.
            pollingInterval = TimeSpan.FromMinutes(automaticCheckForUpdateSettings.Value.MinutesBetweenChecks);

            // The source chosen here is used on every poll, as a file path or as a URI depending
            // on the same disk flag.
            versionInfoSource = minimumApplicationVersionSettings.Value.ReadMinimumRequirementsFromDisk
                ? minimumApplicationVersionSettings.Value.PathToApplicationRequirementsFile
                : "https://updates.example/application_requirements.json";
        }

        public Task StartAsync(CancellationToken ct)
        {
            // For example, MinutesBetweenChecks = 0 gives a zero TimeSpan, and an already
            // completed task is returned without a single check.
            if (pollingInterval.Equals(TimeSpan.FromMinutes(0)))
            {
                Log.Info("Automatic update interval set to 0, interpreted as infinity (no automatic update)");
                return Task.CompletedTask;
            }

            // The token is also given to Task.Run, so an already cancelled token never starts the
            // loop; once it runs, the token is checked at the loop test and handed to the delay
            // and to the requirements request.
            return Task.Run(async () =>
            {
                while (!ct.IsCancellationRequested)
                {
                    bool updateAvailable = await updateManagerWrapper.CheckForAndUpdateApplicationAsync();
                    if (updateAvailable)
                    {
                        notificationBarService.ShowNotification(updateNotificationViewModel);
                        // Nothing in this class resets the flag, so after one found update it
                        // stays true for every later pass.
                        outdatedVersionViewModel.PendingUpdate = true;
                    }

                    (bool versionIsOutdated, Version currentVersion, Version minVersion) = await CheckRequiredMinimumVersionAsync(ct);
                    // An outdated version with no pending update shows nothing; while both stay
                    // true, the dialog is shown again on each later pass.
                    if (versionIsOutdated && outdatedVersionViewModel.PendingUpdate)
                    {
                        Log.Info($"Current version {currentVersion} is outdated, minimum required version is {minVersion}");
                        viewService.ShowDialog<OutdatedVersionDialog>(outdatedVersionViewModel);
                    }

                    Log.Info($"Starting wait for polling interval to be over. Polling interval is: {pollingInterval}");
                    await delayService.WaitAsync(pollingInterval, ct);
                }
            }, ct);
        }

        private async Task<(bool, Version, Version)> CheckRequiredMinimumVersionAsync(CancellationToken ct)
        {
            bool correctlyParsed = Version.TryParse(versionProvider.GetFileVersion(), out Version currentVersion);
            bool hasMinVersionSucceeded = (await GetMinimumRequiredVersionAsync(ct)).TryGetResult(out Version minimumRequiredVersion);
            if (correctlyParsed && hasMinVersionSucceeded)
            {
                return (currentVersion.CompareTo(minimumRequiredVersion) < 0, currentVersion, minimumRequiredVersion);
            }

            return (false, currentVersion, minimumRequiredVersion);
        }

        private async Task<ServiceResponse<Version>> GetMinimumRequiredVersionAsync(CancellationToken ct)
        {
            try
            {
                string json;

                if (minimumApplicationVersionSettings.Value.ReadMinimumRequirementsFromDisk)
                {
                    // A relative path, such as the settings default, is resolved against the
                    // process's current directory.
                    json = File.ReadAllText(versionInfoSource, new UTF8Encoding());
                }
                else
                {
                    Uri url = new Uri(versionInfoSource);
                    var response = await clientWrapper.GetAsync(url, ct);

                    json = await response.Content.ReadAsStringAsync();
                }

                MinimumVersionInfo minVersion = JsonConvert.DeserializeObject<MinimumVersionInfo>(json);

                // If the JSON is empty or the literal null, minVersion is null and the check fails.
                if (minVersion == null)
                {
                    Log.Error($"The application_requirements.json held no version information, source: {versionInfoSource}");
                    return ServiceResponse<Version>.FailedResponse;
                }

                // Only the Public field sets the minimum, and Preview appears only in the log
                // line; a missing or malformed Public value fails TryParse and yields the failed
                // response.
                bool correctlyParsed = Version.TryParse(minVersion.Public, out Version minimumRequiredVersion);
                Log.Info($"Minimum client versions: {minVersion.Public} (public), {minVersion.Preview} (preview), source: {versionInfoSource}");
                return correctlyParsed ? new ServiceResponse<Version>(minimumRequiredVersion) : ServiceResponse<Version>.FailedResponse;
            }
            catch (Exception e) when (e.Is<
                                          ArgumentException,
                                          ArgumentNullException,
                                          PathTooLongException,
                                          DirectoryNotFoundException,
                                          IOException,
                                          UnauthorizedAccessException,
                                          FileNotFoundException,
                                          NotSupportedException,
                                          System.Security.SecurityException>())
            {
                // Errors from reading the file or sending the request that the filter accepts are
                // logged here, then fall through to the failed response.
                Log.Error($"The application_requirements.json couldn't be found. Exception: {e}");
            }
            catch (JsonException e)
            {
                Log.Error($"The application_requirements.json was incorrectly formatted and couldn't be deserialized. Exception: {e}");
            }
            catch (HttpRequestException e)
            {
                Log.Error($"The S3-server couldn't be reached. Exception: {e}");
            }
            catch (TaskCanceledException e) when (!ct.IsCancellationRequested)
            {
                // The filter separates a timeout from shutdown: when the loop's own token was
                // cancelled, the exception is not caught here and ends the polling task.
                Log.Error($"The S3-server did not respond in time. Exception: {e}");
            }

            // Every caught failure ends here, so the caller sees the same failed response whatever
            // the cause.
            return ServiceResponse<Version>.FailedResponse;
        }
    }
}
