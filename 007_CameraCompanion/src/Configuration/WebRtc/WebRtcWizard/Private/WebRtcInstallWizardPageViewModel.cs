/*
 * Runs WebRTC onboarding for every device chosen on the previous page and shows each device's
 * progress. Activation fills the list, marks each row Installing and starts one onboarding task
 * per device, while a loop started with Task.Run waits on a completion source until every task is
 * registered. The loop then handles tasks as they finish, setting the row to Installed or Failed
 * on the UI thread. Once the list is drained it clears WarnOnClose and sets HasFinished, which
 * OnValidate requires before the wizard can go on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using CameraCompanion.Wizard;
using Common;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    internal sealed class WebRtcInstallWizardPageViewModel : WizardPageBase<InstallWebRtcConfigurationResult>, IWebRtcInstallWizardPageViewModel
    {
        private readonly IWebRtcService webRtcService;
        private readonly IDispatcherService dispatcherService;
        private readonly ObservableCollection<IWebRtcDeviceViewModel> deviceItems = new ObservableCollection<IWebRtcDeviceViewModel>();
        private Task installTask;
        /// <summary>
        /// Completed after activation has added every onboarding task, so the loop does not read
        /// the task list while it is still being filled.
        /// </summary>
        private readonly TaskCompletionSource<bool> initializedTaskCompletionSource = new TaskCompletionSource<bool>();
        private readonly List<Task<(SerialNumber, JobCompletionStatus)>> installationTasks = new List<Task<(SerialNumber, JobCompletionStatus)>>();

        public override string PageTitle { get; } = Resources.WizardPage_WebRtcInstall_Title;
        protected override string GuideText { get; } = Resources.WizardPage_WebRtcInstall_GuideText;

        public WebRtcInstallWizardPageViewModel(
            IMediator mediator,
            IWebRtcService webRtcService,
            IDispatcherService dispatcherService) : base(mediator)
        {
            this.webRtcService = webRtcService;
            this.dispatcherService = dispatcherService;
            DeviceCollection = CollectionViewSource.GetDefaultView(deviceItems);
        }

        public ICollectionView DeviceCollection { get; }

        public bool HasFinished
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override bool CanNavigateToPrevious { get; }

        public override HelpId HelpId { get; }

        protected override async Task OnActivatedAsync(WizardDirection direction)
        {
            WarnOnClose = true;
            deviceItems.Clear();

            installationTasks.Clear();

            HasFinished = false;
            // The loop starts before the tasks exist and waits on the completion source until the
            // foreach below is done.
            installTask = Task.Run(ProcessInstallationTasksAsync);
            
            var devices = ConfigurationResult.Devices;
            var site = ConfigurationResult.Site;

            foreach (var device in devices)
            {
                deviceItems.Add(device);
                device.Status = WebRtcStatus.Installing;
                var deviceSerialNumber = device.SerialNumber;
                // Pairs each outcome with its serial number so the loop can find the matching row;
                // if onboarding faults, reading t.Result faults this continuation and the loop's
                // await of it throws.
                var installationTask = webRtcService.OnboardAsync(site, deviceSerialNumber, CancellationToken.None).ContinueWith(t => (deviceSerialNumber, t.Result));
                installationTasks.Add(installationTask);
            }

            initializedTaskCompletionSource.TrySetResult(true);
            await base.OnActivatedAsync(direction);
        }

        protected override void OnNavigateForward()
        {
            installTask.Dispose();
            base.OnNavigateForward();
        }

        protected override bool OnValidate()
        {
            return HasFinished && base.OnValidate();
        }

        private async Task ProcessInstallationTasksAsync()
        {
            // Blocks until activation has registered every onboarding task.
            await initializedTaskCompletionSource.Task;
            while (installationTasks.Any())
            {
                // WhenAny returns whichever task completes first, so rows update in completion
                // order, not list order.
                var finishedTask = await Task.WhenAny(installationTasks);

                var (serialNumber, status) = await finishedTask;
                // Single expects exactly one row per serial number.
                var item = deviceItems.Single(d => d.SerialNumber == serialNumber);
                // Removing the handled task shrinks the list, ending the loop once every device
                // has reported.
                installationTasks.Remove(finishedTask);

                // Runs on the UI thread because Status is bound to the view. Any status other than
                // Completed counts as a failure.
                dispatcherService.DispatchOnUIThread(() => item.Status = status == JobCompletionStatus.Completed ? WebRtcStatus.Installed : WebRtcStatus.Failed);
            }

            // Awaited so the loop ends only after these UI updates run; InvalidateRequerySuggested
            // makes WPF re-check command CanExecute, so navigation picks up the new HasFinished.
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                WarnOnClose = false;
                HasFinished = true;
                CommandManager.InvalidateRequerySuggested();
            });
        }
    }
}
