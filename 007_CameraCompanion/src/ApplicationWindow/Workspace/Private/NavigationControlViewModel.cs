/*
 * Backs the navigation control with three workspace commands, flags for which workspace is current
 * and the total error count. Each command asks IWorkspacePublisher to change workspace. The flags
 * change only when the resulting notification comes back through IWorkspaceNotifier, so they
 * follow the mediator rather than the button press.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Configuration;
using CameraCompanion.LiveView;
using CameraCompanion.Recordings;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    [SingleInstance]
    internal class NavigationControlViewModel : ViewModelBase, INavigationControlViewModel
    {
        private readonly IWorkspaceAccessService workspaceAccessService;
        private readonly IWorkspacePublisher workspacePublisher;

        public NavigationControlViewModel(
            IConfigurationControlViewModel configurationControl,
            ILiveViewControlViewModel liveViewControl,
            IRecordingsControlViewModel recordingsControl,
            IWorkspaceAccessService workspaceAccessService,
            IErrorCountService errorCountService,
            IWorkspacePublisher workspacePublisher,
            IWorkspaceNotifier workspaceNotifier)
        {
            this.workspaceAccessService = workspaceAccessService;
            this.workspacePublisher = workspacePublisher;

            Configuration = configurationControl;
            LiveView = liveViewControl;
            Recordings = recordingsControl;
            // Each command's CanExecute reads the access service when queried, so it follows the
            // current user's access level. For example, a Viewer can execute only the live view
            // command.
            ShowConfigurationCommand = new RelayCommand (ShowConfiguration,() => workspaceAccessService.CanAccessConfiguration);
            ShowLiveViewCommand = new RelayCommand(ShowLiveView, () => workspaceAccessService.CanAccessLiveView);
            ShowRecordingsCommand = new RelayCommand(ShowRecordings, () => workspaceAccessService.CanAccessRecordings);

            // ErrorCountChanged is backed by a BehaviorSubject, so subscribing delivers the
            // current count immediately. Later values arrive on the error count service's consumer
            // thread, and only the AllErrors total is kept.
            errorCountService.ErrorCountChanged.Subscribe(errorCount =>
            {
                ErrorCount = errorCount.AllErrors;
            });

            workspaceNotifier.OnWorkspaceChanged.Subscribe(n => { CurrentWorkspaceSwitched(n.NewWorkspace); });
        }

        public IWorkspace LiveView { get; }
        public IWorkspace Recordings { get; }
        public IWorkspace Configuration { get; }
        public ICommand ShowConfigurationCommand { get; }
        public ICommand ShowLiveViewCommand { get; }
        public ICommand ShowRecordingsCommand { get; }
        
        public bool IsLiveViewWorkspaceShowing
        {
            get => Get<bool>();
            private set => Set(value);
        }
        
        public bool IsConfigurationWorkspaceShowing
        {
            get => Get<bool>();
            private set => Set(value);
        }
        
        public bool IsRecordingsWorkspaceShowing
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Collapsed when the user can reach neither configuration nor recordings, which means live
        /// view only (a Viewer). Visible for Operator and Administrator.
        /// </summary>
        public Visibility WorkspaceNavigationVisibility => workspaceAccessService.CanAccessConfiguration || workspaceAccessService.CanAccessRecordings ? Visibility.Visible : Visibility.Collapsed;

        public int ErrorCount
        {
            get => Get<int>();
            private set => Set(value);
        }

        private void CurrentWorkspaceSwitched(IWorkspace workspace)
        {
            // Each flag comes from the workspace's interface type. If the workspace implements
            // exactly one of the three interfaces, only its flag is true; if it implements none,
            // all three are false.
            IsRecordingsWorkspaceShowing = workspace is IRecordingsControlViewModel;
            IsConfigurationWorkspaceShowing = workspace is IConfigurationControlViewModel;
            IsLiveViewWorkspaceShowing = workspace is ILiveViewControlViewModel;
        }

        private void ShowConfiguration()
        {
            Log.Info("ControlEvent - Show configuration workspace");
            workspacePublisher.ChangeWorkspace(Configuration);
        }

        private void ShowLiveView()
        {
            Log.Info("ControlEvent - Show live view workspace");
            workspacePublisher.ChangeWorkspace(LiveView);
        }

        private void ShowRecordings()
        {
            Log.Info("ControlEvent - Show recordings workspace");
            workspacePublisher.ChangeWorkspace(Recordings);
        }
    }
}
