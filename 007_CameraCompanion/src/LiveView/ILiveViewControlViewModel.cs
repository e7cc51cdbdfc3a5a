/*
 * Makes the live view control view model a workspace, adding no members of its own.
 */
using CameraCompanion.ApplicationWindow.Workspace;

namespace CameraCompanion.LiveView
{
    internal interface ILiveViewControlViewModel : IWorkspace
    {
    }
}
