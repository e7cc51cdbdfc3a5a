/*
 * Moves the main window to the live view or recordings workspace, then selects a camera there or
 * plays its recording at a given time. When a site is passed and no site is current, both paths
 * show a loading screen, set the site and log in. If that works, they show the matching workspace
 * container; if not, they log out and put back the previous content before stopping. Otherwise the
 * workspace is switched through the publisher, but only if it is not already showing. The
 * recordings path first requires an Administrator or Operator level and waits 500 ms after any
 * workspace change before starting playback.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.ApplicationWindow.Information;
using CameraCompanion.ApplicationWindow.Private;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Common.Delay;
using CameraCompanion.LiveView;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.Playback.GoToRecording;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Wrappers.Connect.Folders;
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.EventList.Navigation.Private
{
    internal class WorkspaceNavigatorService : IWorkspaceNavigatorService
    {
        private readonly INavigationControlViewModel navigationControlViewModel;
        private readonly IWorkspacePublisher workspacePublisher;
        private readonly ILiveCamerasService liveCamerasService;
        private readonly IFindAndPlayRecordingService findAndPlayRecordingService;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly ISiteService siteService;
        private readonly ILogInService logInService;
        private readonly ILogOutService logOutService;
        private readonly IFoldersClientWrapper foldersClientWrapper;
        private readonly INotificationPopupService notificationPopupService;
        private readonly IDelayService delayService;
        private readonly IMainWindowContentSelector mainWindowContentSelector;
        /// <summary>
        /// Builds the workspace container view model for a given content kind; it is called only
        /// after a site has been entered.
        /// </summary>
        private readonly Func<WorkspaceContent, IWorkspaceContainerControlViewModel> workspaceContainerControlProvider;

        public WorkspaceNavigatorService(
            INavigationControlViewModel navigationControlViewModel,
            IWorkspacePublisher workspacePublisher,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            IFindAndPlayRecordingService findAndPlayRecordingService,
            ILiveCamerasService liveCamerasService,
            ISiteService siteService,
            IMainWindowContentSelector mainWindowContentSelector,
            ILogInService logInService,
            ILogOutService logOutService,
            IFoldersClientWrapper foldersClientWrapper,
            INotificationPopupService notificationPopupService,
            IDelayService delayService,
            Func<WorkspaceContent, IWorkspaceContainerControlViewModel> workspaceContainerControlProvider)
        {
            this.navigationControlViewModel = navigationControlViewModel;
            this.workspacePublisher = workspacePublisher;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.findAndPlayRecordingService = findAndPlayRecordingService;
            this.liveCamerasService = liveCamerasService;
            this.siteService = siteService;
            this.mainWindowContentSelector = mainWindowContentSelector;
            this.logInService = logInService;
            this.logOutService = logOutService;
            this.foldersClientWrapper = foldersClientWrapper;
            this.notificationPopupService = notificationPopupService;
            this.delayService = delayService;
            this.workspaceContainerControlProvider = workspaceContainerControlProvider;
        }

        /// <inheritdoc cref="IWorkspaceNavigatorService.NavigateToLiveViewWorkspaceAsync(SerialNumber, uint, CancellationToken, Site)" />
        public async Task NavigateToLiveViewWorkspaceAsync(SerialNumber serialNumber, uint videoSourceIndex, CancellationToken ct, Site site = null)
        {
            if (ShouldEnterSite(site))
            {
                // Kept so the window can go back to what it showed before if entering the site
                // fails.
                IMainWindowContent previousContent = mainWindowContentSelector.CurrentContent;
                await mainWindowContentSelector.SetAndNotifyCurrentContentAsync(new LoadingWindowContent());
                if (await EnterSiteAsync(site, ct))
                {
                    await mainWindowContentSelector.SetAndNotifyCurrentContentAsync(workspaceContainerControlProvider(WorkspaceContent.LiveView));
                }
                else
                {
                    await logOutService.LogOutAsync();
                    await mainWindowContentSelector.SetAndNotifyCurrentContentAsync(previousContent);
                    return;
                }
            }
            else if (!navigationControlViewModel.IsLiveViewWorkspaceShowing)
            {
                // Only switches when live view is not showing, so a call made while already in
                // live view just changes the selected camera.
                workspacePublisher.ChangeWorkspace(navigationControlViewModel.LiveView);
            }

            // Matches both serial number and video source index, so a device with sources 0 and 1
            // resolves only to the requested source; the first match is taken.
            ILiveCameraViewModel cameraViewModel = liveCamerasService.Cameras
                .Where(c => c.Camera.SerialNumber == serialNumber)
                .FirstOrDefault(i => i.Camera.VideoSourceIndex == videoSourceIndex);

            // The workspace change above is not undone when the camera is missing; only a warning
            // is logged.
            if (cameraViewModel == null)
            {
                Log.Warn($"Unable to find the camera to show in live view. Serial number: {serialNumber}.");
                return;
            }

            liveCamerasService.SetSelectedCameraViewModel(cameraViewModel, persistValue: true);
        }

        /// <inheritdoc cref="IWorkspaceNavigatorService.NavigateToRecordingWorkspaceAsync(SerialNumber, uint, DateTime, CancellationToken, Site)" />
        public async Task NavigateToRecordingWorkspaceAsync(SerialNumber serialNumber, uint videoSourceIndex, DateTime timestamp, CancellationToken ct, Site site = null)
        {
            // Access is checked before any screen change, so a user without rights sees only a
            // notification popup and the window stays as it was.
            bool hasAccessRights = await HasAccessRightsAsync(site, ct);

            if (!hasAccessRights)
            {
                notificationPopupService.CreateNotificationPopup(Resources.WorkspaceNavigatorService_NavigateToRecordingWorkspaceAsync_No_access, Resources.WorkspaceNavigatorService_NavigateToRecordingWorkspaceAsync_No_access_Text);
                return;
            }

            bool shouldEnterSite = ShouldEnterSite(site);
            // Records whether the workspace was just switched, either by entering a site or
            // through the publisher, to decide on the wait below.
            bool changedWorkspace = false;
            if (shouldEnterSite)
            {
                changedWorkspace = true;
                IMainWindowContent previousContent = mainWindowContentSelector.CurrentContent;
                await mainWindowContentSelector.SetAndNotifyCurrentContentAsync(new LoadingWindowContent());
                if (await EnterSiteAsync(site, ct))
                {
                    await mainWindowContentSelector.SetAndNotifyCurrentContentAsync(workspaceContainerControlProvider(WorkspaceContent.Recordings));
                }
                else
                {
                    await logOutService.LogOutAsync();
                    await mainWindowContentSelector.SetAndNotifyCurrentContentAsync(previousContent);
                    return;
                }
            }
            else if (!navigationControlViewModel.IsRecordingsWorkspaceShowing)
            {
                changedWorkspace = true;
                workspacePublisher.ChangeWorkspace(navigationControlViewModel.Recordings);
            }

            if (changedWorkspace)
            {
                // Give recordings workspace time to get ready.
                await delayService.WaitAsync(TimeSpan.FromMilliseconds(500), ct);
            }

            // Runs whether or not the workspace changed; with the recordings workspace already
            // showing, playback starts right away.
            await findAndPlayRecordingService.GoToAndPlayRecordingAsync(serialNumber, videoSourceIndex, timestamp, ct);
        }

        /// <summary>
        /// With no site, uses the current user's access level; with a site, asks for the user's
        /// roles in that site's folder and takes the highest one. A failed roles request returns
        /// false without logging, and the caller reports it as no access.
        /// </summary>
        private async Task<bool> HasAccessRightsAsync(Site site, CancellationToken ct)
        {
            UserAccessLevel userAccessLevel;

            if (site == null)
            {
                userAccessLevel = currentUserAccessLevelService.CurrentUserAccessLevel;
            }
            else
            {
                (bool error, IReadOnlyList<UserAccessLevel> rolesInFolder) = await foldersClientWrapper.GetRolesInFolderAsync(site.Id, ct);

                if (error)
                {
                    return false;
                }

                userAccessLevel = rolesInFolder.GetHighestAccessLevel();
            }

            if (!HasAccessRightsToRecordingsWorkspace(userAccessLevel))
            {
                Log.Info($"Could not navigate to recording workspace since user with access level \"{userAccessLevel}\" is not authorized.");
                return false;
            }

            return true;
        }

        private static bool HasAccessRightsToRecordingsWorkspace(UserAccessLevel userAccessLevel)
        {
            // Only Administrator and Operator pass; every other access level is refused.
            return userAccessLevel == UserAccessLevel.Administrator || userAccessLevel == UserAccessLevel.Operator;
        }

        private bool ShouldEnterSite(Site site)
        {
            // A site is entered only when one is given and none is current yet; if a site is
            // already current, the given site is not entered, and the recordings path uses it only
            // for the access check.
            return site != null && !siteService.TryGetCurrentSite(out _);
        }

        private async Task<bool> EnterSiteAsync(Site site, CancellationToken ct)
        {
            // The site is set as current before logging in; on a failed login the callers log out
            // and restore the earlier screen.
            siteService.SetCurrentSite(site);

            // Any result other than LogInResult.Ok counts as failure.
            if(await logInService.LogInAsync(site, ct) != LogInResult.Ok)
            {
                Log.Warn("Failed to log into site, navigation to workspace won't work.");
                return false;
            }
            
            return true;
        }
    }
}
