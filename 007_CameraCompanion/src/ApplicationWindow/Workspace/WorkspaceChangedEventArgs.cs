/*
 * Event data naming the workspace being left and the one being entered; either may be null, and
 * both are stored as passed.
 */
using System;
using JetBrains.Annotations;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    internal class WorkspaceChangedEventArgs : EventArgs
    {
        public WorkspaceChangedEventArgs(IWorkspace from, IWorkspace to)
        {
            From = from;
            To = to;
        }

        [CanBeNull]
        public IWorkspace From { get; }

        [CanBeNull]
        public IWorkspace To { get; }
    }
}
