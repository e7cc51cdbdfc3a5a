/*
 * Removes the current site after permission and confirmation checks, and then removes its
 * organization if that is left empty. RemoveCurrentSiteAsync reads the current site, uses the
 * folders client to check that the user holds the Administrator role in its folder, asks for
 * Yes/No confirmation, and only then runs the removal under a progress dialog. The removal drops
 * the offline copy, has the site service remove the site, and then deletes the organization if no
 * folders remain in it. Every early exit returns false, and a failed lookup or permission check
 * also shows an error message box.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

using CameraCompanion.Common.UI.Progress;
using CameraCompanion.OfflineMode;
using CameraCompanion.Properties;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Connect.Folders;

namespace CameraCompanion.Sites.Private
{
    internal class RemoveSiteService : IRemoveSiteService
    {
        private readonly ISiteService siteService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IOfflineSiteService offlineSiteService;
        private readonly IFoldersClientWrapper foldersClientWrapper;

        public RemoveSiteService(
            ISiteService siteService,
            IViewService viewService,
            IProgressService progressService,
            IOfflineSiteService offlineSiteService,
            IFoldersClientWrapper foldersClientWrapper)
        {
            this.siteService = siteService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.offlineSiteService = offlineSiteService;
            this.foldersClientWrapper = foldersClientWrapper;
        }

        /// <summary>
        /// With no current site, this reports a connectivity error rather than a dedicated message.
        /// CancellationToken.None is the only token passed down the chain.
        /// </summary>
        public async Task<bool> RemoveCurrentSiteAsync(IViewModelBase host)
        {
            if (!siteService.TryGetCurrentSite(out Site siteToRemove))
            {
                Log.Error("Current site could not be found, unable to remove.");
                ShowNetworkConnectivityError(host);
                return false;
            }

            return await ConfirmAndRemoveSiteAndOrganizationAsync(host, siteToRemove, CancellationToken.None);
        }

        private async Task<bool> ConfirmAndRemoveSiteAndOrganizationAsync(IViewModelBase host, Site siteToRemove, CancellationToken ct)
        {
            // Permission is checked before the user is asked, so someone without Administrator
            // rights never sees the confirmation prompt.
            if (!await CheckPermissionAsync(host, siteToRemove, ct))
            {
                return false;
            }

            if (!GetUserConfirmation(host, siteToRemove.Name))
            {
                return false;
            }

            // The removal task is created when the argument list is evaluated, so it starts
            // running before ShowProgressDialogAsync is called.
            return await progressService.ShowProgressDialogAsync(
                host,
                RemoveSiteAndOrganizationAsync(siteToRemove.Id, siteToRemove.OrganizationId, ct),
                Resources.RemoveSite_Title,
                Resources.RemoveSite_Progress.FormatUI(siteToRemove.Name),
                Resources.RemoveSite_Failed.FormatUI(siteToRemove.Name),
                result => result);
        }

        /// <summary>
        /// Organization cleanup runs only after the site is removed successfully, and its outcome
        /// never changes the value returned here.
        /// </summary>
        private async Task<bool> RemoveSiteAndOrganizationAsync(string siteId, string organizationId, CancellationToken ct)
        {
            var result = await RemoveSiteAsync(siteId, ct);
            if (result)
            {
                await RemoveOrganizationIfEmptyAsync(organizationId, ct);
            }

            return result;
        }

        private async Task<bool> CheckPermissionAsync(IViewModelBase host, Site siteToRemove, CancellationToken ct)
        {
            // A network error is reported apart from a missing role, and only the Administrator
            // level lets the removal go on.
            var (hasNetworkError, roles) = await foldersClientWrapper.GetRolesInFolderAsync(siteToRemove.Id, ct);

            if (hasNetworkError)
            {
                ShowNetworkConnectivityError(host);
                return false;
            }

            if (roles.Contains(role => role == UserAccessLevel.Administrator))
            {
                return true;
            }

            ShowUnauthorizedError(host, siteToRemove.Name);
            return false;
        }

        private async Task<bool> RemoveSiteAsync(string siteId, CancellationToken ct)
        {
            // A failed removal of the offline copy is only logged; the online removal still goes
            // ahead and alone decides the result.
            if (!await offlineSiteService.RemoveAsync(siteId, ct))
            {
                Log.Warn("Failed to remove offline site for {0}", siteId);
            }

            if (await siteService.RemoveSiteAsync(siteId))
            {
                return true;
            }

            Log.Error("Failed to remove site {0}", siteId);
            return false;
        }

        /// <summary>
        /// Each failure in this method is logged and swallowed, which leaves the organization in
        /// place.
        /// </summary>
        private async Task RemoveOrganizationIfEmptyAsync(string organizationId, CancellationToken ct)
        {
            var foldersInOrganizationResponse = await foldersClientWrapper.GetFoldersInOrganizationAsync(organizationId, ct);
            if (!foldersInOrganizationResponse.TryGetResult(out var folders))
            {
                Log.Error($"Failed to list folders in organization with id {organizationId}. Continuing without deleting it.");
                return;
            }

            // Any remaining folder means other sites still belong to the organization, so the
            // organization is kept.
            var hasNoFolders = !folders.Any();
            if (!hasNoFolders)
            {
                Log.Info($"Sites remaining in organization with id {organizationId}. Not deleting organization.");
                return;
            }

            if (await foldersClientWrapper.DeleteOrganizationAsync(organizationId, ct))
            {
                Log.Info($"Organization with id {organizationId} deleted.");
                return;
            }

            Log.Error($"Failed to delete organization with id {organizationId}.");
        }

        private void ShowNetworkConnectivityError(IViewModelBase host)
        {
            viewService.ShowMessageBox(
                host,
                Resources.RemoveSite_NoContact_Text,
                Resources.RemoveSite_NoContact_Title,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);
        }

        private void ShowUnauthorizedError(IViewModelBase host, string siteName)
        {
            viewService.ShowMessageBox(
                host,
                Resources.RemoveSite_Unauthorized_Text.FormatUI(siteName),
                Resources.RemoveSite_Unauthorized_Title,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);
        }

        private bool GetUserConfirmation(IViewModelBase host, string siteName)
        {
            // No is the default button, and any answer other than Yes counts as a refusal.
            return viewService.ShowMessageBox(
                     host,
                     Resources.RemoveSite_Confirmation.FormatUI(siteName),
                     Resources.RemoveSite_Title,
                     System.Windows.MessageBoxButton.YesNo,
                     System.Windows.MessageBoxImage.Question,
                     System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes;
        }
    }
}
