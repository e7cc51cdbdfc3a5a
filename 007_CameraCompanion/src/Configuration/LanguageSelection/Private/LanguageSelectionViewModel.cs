/*
 * Backs the language menu: it lists installed languages, marks the current one, and on a pick asks
 * the user to confirm before switching and restarting the application. The selectedLanguage field
 * tracks the language in effect, while each LanguageViewModel carries its own IsSelected flag for
 * the view; the command handler keeps these two in step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Properties;
using Common.Commands;
using Common.Localization;
using Common.Telemetering;
using Telvonex.UI.Telemetry;

namespace CameraCompanion.Configuration.LanguageSelection.Private
{
    internal sealed class LanguageSelectionViewModel : ViewModelBase
    {
        private readonly ILanguageService languageService;
        private readonly IViewService viewService;
        private readonly ILogoutValidator logoutValidator;
        private readonly IApplicationRestartService applicationRestartService;
        private LanguageViewModel selectedLanguage;

        public LanguageSelectionViewModel(ILanguageService languageService, IViewService viewService,
            ILogoutValidator logoutValidator, IApplicationRestartService applicationRestartService)
        {
            {
                this.languageService = languageService;
                this.viewService = viewService;
                this.logoutValidator = logoutValidator;
                this.applicationRestartService = applicationRestartService;

                // Sorted by display name rather than install order.
                Languages = languageService
                    .GetInstalledLanguages()
                    .OrderBy(language => language.DisplayName)
                    .Select(language => new LanguageViewModel(language))
                    .ToList();

                var currentLanguage = languageService.GetSelectedLanguage();

                // Single requires exactly one installed language with the current code; none or
                // several makes the constructor throw.
                selectedLanguage = Languages.Single(language =>
                    language.Language.LanguageCode == currentLanguage.LanguageCode);
                selectedLanguage.IsSelected = true;

                SelectLanguageCommand =
                    new TrackedAsyncCommand("Select language command", parameter => true, SelectLanguageExecuteAsync);
            }
        }

        public List<LanguageViewModel> Languages
        {
            get => Get<List<LanguageViewModel>>();
            private set => Set(value);
        }

        public IAsyncCommand SelectLanguageCommand { get; }

        public bool IsMultipleLanguagesAvailable => Languages.Count > 1;

        private async Task SelectLanguageExecuteAsync(object parameter)
        {
            // The local variable shadows the field; this. marks the field, which still holds the
            // language in effect.
            var selectedLanguage = (LanguageViewModel)parameter;

            // Picking the current language changes nothing but re-asserts its flag so it stays
            // marked.
            if (selectedLanguage == this.selectedLanguage)
            {
                this.selectedLanguage.IsSelected = true;
                return;
            }

            // When the logout validator refuses, the switch is abandoned before any prompt.
            if (!logoutValidator.Validate())
            {
                return;
            }

            var result = viewService.ShowMessageBoxWithTelemetry(
                Resources.LanguageChangeMessage,
                Resources.LangaugeChangeTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                TelemetryResources.LanguageChange);

            if (result == MessageBoxResult.Yes)
            {
                // The old flag is cleared and the field swapped before storing the language and
                // awaiting the restart.
                this.selectedLanguage.IsSelected = false;
                this.selectedLanguage = selectedLanguage;
                languageService.UpdateLanguage(selectedLanguage.Language);
                await applicationRestartService.RestartApplicationAsync();
            }
            else
            {
                // On No only the clicked item's flag is cleared; the field and the old item keep
                // their state.
                selectedLanguage.IsSelected = false;
            }
        }
    }
}
