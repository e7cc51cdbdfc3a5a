/*
 * Describes one wizard page as a disposable view model with display text, a help id, navigation
 * flags and a configuration result. ActivateAsync hands the page the current IConfigurationResult
 * and the WizardDirection of navigation. CreateDefaultConfigurationResult supplies a starting
 * result.
 */
namespace CameraCompanion.Wizard
{
    using Telvonex.UI.Mvvm;
    using global::Common.Help;
    using System;
    using System.Threading.Tasks;

    internal interface IWizardPage : IDisposable, IViewModelBase
    {
        string PageTitle { get; }
        string FormattedGuideText { get; }
        string NextButtonText { get; }
        HelpId HelpId { get; }
        bool CanNavigateToNext { get; }
        bool CanNavigateToPrevious { get; }
        IConfigurationResult BasicConfigurationResult { get; }
        bool IsSkipped { get; }
        bool WarnOnClose { get; }

        void NavigateForward();
        void NavigateBackward();

        Task ActivateAsync(IConfigurationResult configurationResult, WizardDirection direction);

        IConfigurationResult CreateDefaultConfigurationResult();
    }
}
