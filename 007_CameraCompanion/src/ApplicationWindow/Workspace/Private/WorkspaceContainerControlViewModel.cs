/*
 * View model that holds which workspace is current. The constructor asks the provider for a
 * navigation view model bound to this container, selects the starting workspace from it and runs
 * the matching show command, then follows workspace-change notifications until Dispose ends the
 * subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    internal class WorkspaceContainerControlViewModel : ViewModelBase, IWorkspaceContainerControlViewModel
    {
        private readonly IDisposable workspaceChangedSubscription;


        #region constructor

        public WorkspaceContainerControlViewModel(
            WorkspaceContent initialWorkspaceContent,
            Func<IWorkspaceContainerControlViewModel, INavigationControlViewModel> navigationControlViewModelProvider,
            IWorkspaceNotifier workspaceNotifier)
        {
            // This must run first, because the switch below reads the workspaces and commands from
            // the navigation view model.
            NavigationControlViewModel = navigationControlViewModelProvider(this);

            switch (initialWorkspaceContent)
            {
                case WorkspaceContent.Recordings:
                    CurrentWorkspace = NavigationControlViewModel.Recordings;
                    NavigationControlViewModel.ShowRecordingsCommand.Execute(null);
                    break;
                case WorkspaceContent.Configuration:
                    CurrentWorkspace = NavigationControlViewModel.Configuration;
                    NavigationControlViewModel.ShowConfigurationCommand.Execute(null);
                    break;
                case WorkspaceContent.LiveView:
                // Any value other than Recordings or Configuration, including undefined ones,
                // falls back to LiveView.
                default:
                    //default to LiveView
                    CurrentWorkspace = NavigationControlViewModel.LiveView;
                    NavigationControlViewModel.ShowLiveViewCommand.Execute(null);
                    break;
            }
            // The subscription starts only after the initial workspace is set, and each later
            // notification simply replaces CurrentWorkspace.
            workspaceChangedSubscription = workspaceNotifier.OnWorkspaceChanged.Subscribe(n =>
            {
                CurrentWorkspaceSwitched(n.NewWorkspace);
            });
        }

        #endregion

        #region properties

        public IWorkspace CurrentWorkspace
        {
            get => Get<IWorkspace>();
            private set => Set(value);
        }

        public INavigationControlViewModel NavigationControlViewModel
        {
            get => Get<INavigationControlViewModel>();
            set => Set(value);
        }

        #endregion

        #region methods

        /// <summary>
        /// Help follows whichever workspace is current, so it changes with every switch.
        /// </summary>
        public HelpId HelpId => CurrentWorkspace.HelpId;

        /// <summary>
        /// Entering and leaving need no work here, and the async forms complete at once.
        /// </summary>
        public void Enter() { }
        public Task EnterAsync(CancellationToken ct) => Task.CompletedTask;
        public void Leave() { }
        public Task LeaveAsync(CancellationToken ct) => Task.CompletedTask;
        public void Dispose()
        {
            workspaceChangedSubscription?.Dispose();
        }

        #endregion

        #region private methods

        private void CurrentWorkspaceSwitched(IWorkspace newWorkspace)
        {
            CurrentWorkspace = newWorkspace;
        }

        #endregion
    }
}
