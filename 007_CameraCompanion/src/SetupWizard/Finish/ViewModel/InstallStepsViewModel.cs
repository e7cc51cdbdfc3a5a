/*
 * Walks an ordered list of install steps forward one at a time. Initialization builds one item per
 * step, all NotStarted, then marks the first InProgress. Each AdvanceStep marks the current item
 * Completed and the next one InProgress. After the last step completes, further calls do nothing.
 * Before initialization, inProgress is false, so AdvanceStep returns immediately.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    internal sealed class InstallStepsViewModel : ViewModelBase, IInstallStepsViewModel
    {
        /// <summary>
        /// The current item is found again by this enum value, not by index or reference.
        /// </summary>
        private InstallStep currentStep;
        private bool inProgress;

        public ObservableCollection<InstallStepViewModel> InstallationSteps
        {
            get => Get<ObservableCollection<InstallStepViewModel>>(nameof(InstallationSteps));
            private set => Set(value, nameof(InstallationSteps));
        }

        public void InitializeInstallationSteps(IImmutableList<InstallStep> steps)
        {
            Parameter.RequiresNotNull(steps);
            // An empty list is rejected because First() below needs at least one element.
            Parameter.Requires(steps.Any());

            InstallationSteps = new ObservableCollection<InstallStepViewModel>(steps.Select(s => new InstallStepViewModel(s, InstallStepStatus.NotStarted)));

            var firstStep = InstallationSteps.First();
            currentStep = firstStep.InstallStep;

            firstStep.Status = InstallStepStatus.InProgress;
            inProgress = true;
        }

        public void AdvanceStep()
        {
            if (!inProgress)
            {
                return;
            }

            // Single throws if the same InstallStep appears twice, so the steps passed to
            // initialization must be distinct.
            var currentInstallStep = InstallationSteps.Single(s => s.InstallStep == currentStep);
            // Past the end, ElementAtOrDefault returns null. With three steps and the current one
            // at index 2, index 3 yields null.
            var nextInstallStep = InstallationSteps.ElementAtOrDefault(InstallationSteps.IndexOf(currentInstallStep) + 1);

            currentInstallStep.Status = InstallStepStatus.Completed;

            if (nextInstallStep is null)
            {
                // Clearing the flag turns later AdvanceStep calls into no-ops. Only
                // InitializeInstallationSteps sets it again.
                inProgress = false;

                return;
            }

            nextInstallStep.Status = InstallStepStatus.InProgress;
            currentStep = nextInstallStep.InstallStep;
        }
    }
}
