using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationUtilities;
using Common.Extensions;
using Common.Help;
using Common.Localization;
using Common.Mediating;
using Common.OS;
using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private.ViewModels
{
    /// <summary>
    /// Implements 
    /// <see cref="ISelectLanguageWizardPageViewModel"/>.
    /// </summary>
    internal class SelectLanguageWizardPageViewModel : WizardPageBase<InitialSetupConfigurationResult>,
        ISelectLanguageWizardPageViewModel
    {
        private readonly ILanguageService languageService;
        private readonly IRegistryService registryService;
        private readonly IApplicationRestartService applicationRestartService;
        private bool hasNavigatedForward;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectLanguageWizardPageViewModel"/> class.
        /// </summary>
        /// <param name="languageService">Language service.</param>
        /// <param name="registryService">Registry service.</param>
        /// <param name="applicationRestartService">Application restart service.</param>
        /// <param name="mediator">Mediator.</param>
        public SelectLanguageWizardPageViewModel(ILanguageService languageService, IRegistryService registryService,
            IApplicationRestartService applicationRestartService,
            IMediator mediator)
            : base(mediator)
        {
            this.languageService = languageService;
            this.registryService = registryService;
            this.applicationRestartService = applicationRestartService;

            // The language is read before the list is filled. The equality check in
            // OnNavigateForward compares against this service value.
            SelectedLanguage = languageService.GetSelectedLanguage();

            AllLanguages = new ObservableCollection<Language>();
            AllLanguages.AddRange(languageService.GetInstalledLanguages());
            hasNavigatedForward = false;
        }

        /// <inheritdoc />
        public override string PageTitle => null;

        /// <inheritdoc />
        public override HelpId HelpId => global::Common.Help.HelpId.ParentPaths;

        /// <summary>
        /// Gets a list containing all languages.
        /// </summary>
        public ObservableCollection<Language> AllLanguages { get; }

        /// <summary>
        /// Gets or sets the selected language.
        /// </summary>
        public Language SelectedLanguage
        {
            get => Get<Language>();
            set => Set(value);
        }

        /// <inheritdoc />
        // The language page is the first page and we do not allow navigation back to anything else
        public override bool CanNavigateToPrevious => false;

        /// <inheritdoc />
        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            // Since this wizard can accept restarts we need to handle being re-displayed.
            if (hasNavigatedForward)
            {
                IsSkipped = false;
                return Task.CompletedTask;
            }

            IsSkipped = registryService.ReadApplicationKey(RegistryKeyHelper.SelectLanguageShown) != null;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        protected override bool OnValidate()
        {
            return SelectedLanguage != null && base.OnValidate();
        }

        /// <inheritdoc />
        protected override void OnNavigateForward()
        {
            if (hasNavigatedForward)
            {
                return;
            }
            // With an unchanged language, the page only records that it was shown and continues
            // without a restart.
            if (SelectedLanguage == languageService.GetSelectedLanguage())
            {
                // No change
                registryService.WriteToApplicationKey(RegistryKeyHelper.SelectLanguageShown, 1);
                hasNavigatedForward = true;
                return;
            }

            // The key is written before the restart so the page is not shown again after it.
            // hasNavigatedForward stays false because the process is restarting.
            languageService.UpdateLanguage(SelectedLanguage);
            registryService.WriteToApplicationKey(RegistryKeyHelper.SelectLanguageShown, 1);

            // The task is not awaited, so navigation continues while the restart is pending.
            applicationRestartService.RestartApplicationAsync();
        }
    }
}
