/*
 * View model for choosing the application theme. The constructor reads the selected theme from the
 * theme service and maps its name onto the CompanionTheme enum. ChangeThemeCommand expects a
 * CompanionTheme parameter. On a real change it updates the bound property, the theme service and
 * the stored setting, notifies other parts through the mediator, and then records a telemetry
 * event.
 */
using Telvonex.UI.Components;
using Telvonex.UI.Mvvm;

using CameraCompanion.Themes;

using Common.Mediating;
using Common.Telemetry;

using System;
using System.Linq;
using System.Windows.Input;

namespace CameraCompanion.ApplicationWindow.ThemeSelector.Private
{
    internal class ThemeSelectionViewModel : ViewModelBase
    {
        private const string TelemetryThemeKey = "Theme";

        private readonly IThemeSelectorService themeSelectorService;
        private readonly ISelectedThemeSetting selectedThemeSetting;
        private readonly IMediator mediator;

        public ThemeSelectionViewModel(IThemeSelectorService themeSelectorService, ISelectedThemeSetting selectedThemeSetting, IMediator mediator)
        {
            this.themeSelectorService = themeSelectorService;
            this.selectedThemeSetting = selectedThemeSetting;
            this.mediator = mediator;

            Theme theme = themeSelectorService.SelectedTheme;
            // Enum.Parse throws when the selected theme's name matches no CompanionTheme member,
            // so theme names and enum names must agree.
            SelectedTheme = (CompanionTheme)Enum.Parse(typeof(CompanionTheme), theme.Name);
            ChangeThemeCommand = new RelayCommand(ChangeThemeExecute);
        }

        public ICommand ChangeThemeCommand
        {
            get;
        }

        public CompanionTheme SelectedTheme
        {
            get => Get<CompanionTheme>();
            set => Set(value);
        }

        private void ChangeThemeExecute(object obj)
        {
            // Any non-CompanionTheme parameter, including null, is logged and ignored.
            if (!(obj is CompanionTheme theme))
            {
                Telvonex.Core.Logging.Log.Warn("Change theme was called with a non-theme object.");
                return;
            }

            Telvonex.Core.Logging.Log.Info("ControlEvent - change theme: {0}", theme);
            string themeName = theme.ToString();

            // Choosing the theme already in use does nothing: no setting write, no notification
            // and no telemetry.
            if (themeSelectorService.SelectedTheme.Name == themeName)
            {
                return;
            }

            SelectedTheme = theme;
            // Single throws unless exactly one available theme carries that name.
            themeSelectorService.SelectedTheme = themeSelectorService.Themes.Single(t => t.Name == themeName);
            selectedThemeSetting.Theme = theme;
            mediator.NotifyNewData(new ThemeSelectionChangedNotification(theme));

            TrackData trackData = TrackData.Create().Add(TelemetryThemeKey, theme.ToString());
            Track.Event(TelemetryCategory.UserInteraction, TelemetryLabel.ThemeChange, trackData);
        }
    }
}
