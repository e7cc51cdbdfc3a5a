using System.Collections.Immutable;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    /// <summary>
    /// Call InitializeInstallationSteps before AdvanceStep; each AdvanceStep call completes one
    /// step from the list.
    /// </summary>
    internal interface IInstallStepsViewModel
    {
        /// <summary>
        /// Initializes the view model with the number of steps for the number of steps to install in the UI.
        /// </summary>
        /// <param name="steps">The install steps list.</param>
        void InitializeInstallationSteps(IImmutableList<InstallStep> steps);

        /// <summary>
        /// Marks the current step as complete and moves to the next step.
        /// </summary>
        void AdvanceStep();
    }
}
