/*
 * Contract for switching the current workspace and publishing each switch as a notification
 * stream.
 */
using System;
using CameraCompanion.ApplicationWindow.Workspace.Private;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    internal interface IWorkspaceNotifier
    {
        IObservable<WorkspaceChangedNotification> OnWorkspaceChanged { get; }

        void ChangeWorkspace(IWorkspace newWorkspace);
    }
}
