/*
 * Drives the theme menu's view model with hand-written fakes for the theme selector, the saved
 * setting and the mediator. It then reads their state back to see which of them the change command
 * touched. The fake selector starts on Light and the fake setting on WindowsAppTheme. So a real
 * change shows up in all three fakes, while a no-op leaves them as constructed.
 */
namespace Tests.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CameraCompanion.ApplicationWindow.ThemeSelector;
    using CameraCompanion.ApplicationWindow.ThemeSelector.Private;
    using CameraCompanion.Themes;
    using global::Common.Mediating;
    using Telvonex.UI.Components;
    using Xunit;

    /// <summary>
    /// The theme menu's view model over the Telvonex.UI MVVM bases: its command changes the theme.
    /// </summary>
    [Collection("Track")]
    public class ThemeSelectionViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these fakes start fresh every time.
        /// </summary>
        private readonly ThemeSelector selector = new ThemeSelector();
        private readonly ThemeSetting setting = new ThemeSetting();
        private readonly Mediator mediator = new Mediator();

        [Fact]
        public void ChangeThemeCommandSelectsSavesAndAnnouncesTheTheme()
        {
            var viewModel = new ThemeSelectionViewModel(this.selector, this.setting, this.mediator);
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            viewModel.ChangeThemeCommand.Execute(CompanionTheme.Dark);

            Assert.Equal(CompanionTheme.Dark, viewModel.SelectedTheme);
            // Exactly one PropertyChanged, for SelectedTheme, is allowed; any extra notification
            // fails this check.
            Assert.Equal(new[] { nameof(ThemeSelectionViewModel.SelectedTheme) }, changed);
            // The enum value reaches the selector as the Theme whose Name matches it, here the
            // fake's "Dark" entry.
            Assert.Equal("Dark", this.selector.SelectedTheme.Name);
            Assert.Equal(CompanionTheme.Dark, this.setting.Theme);
            Assert.Equal(CompanionTheme.Dark, Assert.IsType<ThemeSelectionChangedNotification>(Assert.Single(this.mediator.Sent)).Theme);
        }

        [Fact]
        public void ChoosingTheThemeInUseOrANonThemeChangesNothing()
        {
            var viewModel = new ThemeSelectionViewModel(this.selector, this.setting, this.mediator);
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Light is already in use, and a string is not a CompanionTheme. So neither call may
            // select, save or announce anything.
            viewModel.ChangeThemeCommand.Execute(CompanionTheme.Light);
            viewModel.ChangeThemeCommand.Execute("Dark");

            Assert.Equal(CompanionTheme.Light, viewModel.SelectedTheme);
            Assert.Empty(changed);
            Assert.Empty(this.mediator.Sent);
            Assert.Equal(CompanionTheme.WindowsAppTheme, this.setting.Theme);
        }

        private sealed class ThemeSelector : IThemeSelectorService
        {
            public ThemeSelector()
            {
                this.Themes = new[] { "Light", "Dark" }.Select(name => new Theme(name, new Uri(name + ".xaml", UriKind.Relative))).ToList();
                this.SelectedTheme = this.Themes[0];
            }

            public IReadOnlyList<Theme> Themes { get; }

            public Theme SelectedTheme { get; set; }

            public void Initialize(string themesPath)
            {
            }
        }

        private sealed class ThemeSetting : ISelectedThemeSetting
        {
            public CompanionTheme Theme { get; set; } = CompanionTheme.WindowsAppTheme;

            /// <summary>
            /// Returns the stored value as is, with no fallback, so the test controls exactly what
            /// the view model sees.
            /// </summary>
            public CompanionTheme GetValidTheme() => this.Theme;
        }

        private sealed class Mediator : IMediator
        {
            public List<IMediatorData> Sent { get; } = new List<IMediatorData>();

            public void NotifyNewData(IMediatorData mediatorData) => this.Sent.Add(mediatorData);

            /// <summary>
            /// Throws, so any subscription by the view model shows up as a test failure.
            /// </summary>
            public IObservable<T> DataObservable<T>() where T : IMediatorData => throw new NotSupportedException();
        }
    }
}
