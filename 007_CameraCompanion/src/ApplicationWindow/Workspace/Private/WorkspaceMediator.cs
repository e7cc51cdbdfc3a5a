/*
 * One object serves as both workspace publisher and notifier. ChangeWorkspace wraps the workspace
 * in a WorkspaceChangedNotification and pushes it through a ReplayOnceObservable, which
 * OnWorkspaceChanged exposes to subscribers.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Common.ReactiveExtensions;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    [SingleInstance]
    internal class WorkspaceMediator : IWorkspaceNotifier, IWorkspacePublisher, IDisposable
    {
        private readonly ReplayOnceObservable<WorkspaceChangedNotification> observable = new ReplayOnceObservable<WorkspaceChangedNotification>();

        public IObservable<WorkspaceChangedNotification> OnWorkspaceChanged => observable;

        public void ChangeWorkspace(IWorkspace newWorkspace)
        {
            observable.OnNext(new WorkspaceChangedNotification(newWorkspace));
        }
        
        public void Dispose()
        {
            observable.Dispose();
        }
    }
}
