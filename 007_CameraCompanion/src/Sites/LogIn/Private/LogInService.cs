/*
 * Logs in to a chosen site on a background task. It waits for any pending sign-out, fetches the
 * user's roles in the site's folder, derives the highest access level, builds the session device
 * list and then starts the site session. The outcome comes back as Ok, Failed or Canceled.
 * IsLoginInProgress is true from the call until the background work ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Session;
using CameraCompanion.Wrappers.Connect.Folders;

namespace CameraCompanion.Sites.LogIn.Private
{
    [SingleInstance]
    internal class LogInService : ILogInService
    {
        private readonly ILogOutCompletionService logOutCompletionService;
        private readonly ISiteSessionService siteSessionService;
        private readonly ISessionDeviceProvider sessionDeviceProvider;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly IFoldersClientWrapper foldersClientWrapper;

        public LogInService(
            ILogOutCompletionService logOutCompletionService,
            ISiteSessionService siteSessionService,
            ISessionDeviceProvider sessionDeviceProvider,
            ICloudBridgeService cloudBridgeService,
            IFoldersClientWrapper foldersClientWrapper)
        {
            this.logOutCompletionService = logOutCompletionService;
            this.siteSessionService = siteSessionService;
            this.sessionDeviceProvider = sessionDeviceProvider;
            this.cloudBridgeService = cloudBridgeService;
            this.foldersClientWrapper = foldersClientWrapper;
        }

        /// <summary>
        /// Raised from the background task after the session has started, so handlers run off the
        /// UI thread.
        /// </summary>
        public event EventHandler LoggedIn;

        /// <summary>
        /// Set before the task starts and cleared in the finally block, so it also covers failed
        /// and canceled attempts.
        /// </summary>
        public bool IsLoginInProgress { get; private set; }

        public Task<LogInResult> LogInAsync(Site site, CancellationToken ct)
        {
            // Throws on a null site before any state changes, so IsLoginInProgress is not left
            // set.
            site.RequiresNotNull();

            IsLoginInProgress = true;
            Log.Info("LogIn - Started. Site Id: {0} ({1})", site.Id, site.Name);

            return Task.Run(async () =>
                             {
                                 try
                                 {
                                     // Awaited first, so no roles or devices are fetched until the
                                     // sign-out wait completes. A cancel here ends as Canceled.
                                     await logOutCompletionService.WaitForSignOutAsync(ct);

                                     var (callFailed, rolesInFolder) = await foldersClientWrapper.GetRolesInFolderAsync(site.Id, ct);
                                     // A failed roles call ends the attempt as Failed, with no
                                     // session started and no device cleanup.
                                     if (callFailed)
                                     {
                                         return LogInResult.Failed;
                                     }

                                     var accessLevel = Sites.Access.User.UserAccessLevelHelper.GetHighestAccessLevel(rolesInFolder);
                                     var (sessionDeviceCreated, sessionDeviceList) = await sessionDeviceProvider.CreateSessionDeviceListAsync(ct);
                                     // The session is started only when the device list was
                                     // created.
                                     if (!sessionDeviceCreated)
                                     {
                                         return LogInResult.Failed;
                                     }
                                      
                                     siteSessionService.StartSession(accessLevel, sessionDeviceList, ct);
                                     Log.Info("LogIn [NorraRia] - Successful. Access Level{0}, Site id: {1}", accessLevel, site.Id);

                                     LoggedIn?.Invoke(this, EventArgs.Empty);
                                     
                                     return LogInResult.Ok;
                                 }
                                 catch (OperationCanceledException)
                                 {
                                     // The cleanup uses CancellationToken.None because ct is
                                     // already canceled and would abort the device removal itself.
                                     // Exceptions other than cancellation are not caught and fault
                                     // the returned task.
                                     await cloudBridgeService.RemoveAllDevicesAsync(CancellationToken.None);
                                     return LogInResult.Canceled;
                                 }
                                 finally
                                 {
                                     IsLoginInProgress = false;
                                 }
                             });
        }


    }
}
