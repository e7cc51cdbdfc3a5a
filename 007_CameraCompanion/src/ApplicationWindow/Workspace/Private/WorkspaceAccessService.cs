/*
 * Maps the current user's access level to workspace permissions. The level is read on every query,
 * so a change shows up immediately. Administrator reaches all three workspaces, Operator reaches
 * live view and recordings, and Viewer reaches live view only; any other level reaches none.
 */
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    internal class WorkspaceAccessService : IWorkspaceAccessService
    {
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;

        public WorkspaceAccessService(ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.currentUserAccessLevelService = currentUserAccessLevelService;
        }

        public bool CanAccessLiveView =>
            currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator ||
            currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Operator ||
            currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Viewer;

        public bool CanAccessRecordings =>
            currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator ||
            currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Operator;

        public bool CanAccessConfiguration => currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator;
    }
}
