/*
 * Checks startup pieces against in-memory fakes. The plugin runner must start each plugin once and
 * dispose it once. The stored theme setting must fall back to the Windows theme for values it does
 * not recognise. The built assembly must carry every themed splash image, theme dictionary and
 * named string resource the program asks for. The fakes count calls or keep settings in a
 * dictionary, so each test sees only its own state.
 */
namespace Tests.Start
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.ApplicationStartup.Services.Private;
    using CameraCompanion.Themes;
    using CameraCompanion.Themes.Private;
    using global::Common.Settings;
    using Xunit;

    public class StartTests
    {
        [Fact]
        public void AutoStartedPluginsStartOnceAndStopDisposesThemForGood()
        {
            // Two separate counters show that the runner acts on every plugin, not just the first.
            var plugins = new[] { new CountingPlugin(), new CountingPlugin() };
            var runner = new AutoStartedPluginRunner(plugins);

            runner.Start();
            // The second Start must be ignored, so each counter stays at 1.
            runner.Start();
            Assert.All(plugins, p => Assert.Equal(1, p.Started));

            runner.Dispose();
            // A repeated Dispose and a Start after disposal must both do nothing, leaving each
            // plugin at one start and one dispose.
            runner.Dispose();
            runner.Start();
            Assert.All(plugins, p => Assert.Equal((1, 1), (p.Started, p.Disposed)));
        }

        [Fact]
        public void StoredThemeChoosesTheSplashScreenThatShips()
        {
            var setting = new SelectedThemeSetting();
            // The in-memory service is attached before the theme is set, so the value round-trips
            // through its dictionary.
            setting.SetSettingsService(new MemorySettingsService());

            setting.Theme = CompanionTheme.Dark;
            Assert.Equal(CompanionTheme.Dark, setting.GetValidTheme());

            // Program shows "UI/Images/SplashScreen.{theme}.png" for any theme GetValidTheme gives, the
            // theme selector merges ExtendedThemes/{theme}.xaml, help dialogs use Themes/{theme}.Dialogs.xaml.
            var resources = WpfResourceNames(typeof(SelectedThemeSetting).Assembly);
            // WindowsAppTheme is skipped, and every other enum value must ship all three files.
            // WPF stores compiled resource keys in lowercase and turns .xaml into .baml. For Dark,
            // the keys checked are ui/images/splashscreen.dark.png,
            // themes/private/extendedthemes/dark.baml and themes/dark.dialogs.baml.
            foreach (var theme in Enum.GetValues<CompanionTheme>().Where(t => t != CompanionTheme.WindowsAppTheme))
            {
                Assert.Contains($"ui/images/splashscreen.{theme}.png".ToLowerInvariant(), resources);
                Assert.Contains($"themes/private/extendedthemes/{theme}.baml".ToLowerInvariant(), resources);
                Assert.Contains($"themes/{theme}.dialogs.baml".ToLowerInvariant(), resources);
            }
        }

        [Fact]
        public void UnknownStoredThemeFollowsWindows()
        {
            var settings = new MemorySettingsService();
            var setting = new SelectedThemeSetting();
            setting.SetSettingsService(settings);
            // Writes a name that matches no CompanionTheme straight into the store. Reading Theme
            // must then give WindowsAppTheme rather than fail.
            settings.WriteSetting(setting, "Purple");

            Assert.Equal(CompanionTheme.WindowsAppTheme, setting.Theme);
        }

        [Fact]
        public void EveryResourceTheProgramNamesIsFound()
        {
            // A strongly typed resource class returns null from a property whose key is missing
            // from its resources. So any static string property that reads null names a resource
            // the program would fail to find.
            foreach (var type in new[] { typeof(CameraCompanion.Properties.Resources), typeof(CameraCompanion.ApplicationWindow.WhatsNew.Resources.WhatsNew) })
            {
                var missing = type.GetProperties(BindingFlags.Public | BindingFlags.Static)
                    .Where(p => p.PropertyType == typeof(string) && p.GetValue(null) == null)
                    .Select(p => p.Name)
                    .ToList();
                Assert.Empty(missing);
            }
        }

        private static HashSet<string> WpfResourceNames(Assembly assembly)
        {
            // WPF builds put compiled XAML and content files in the manifest resource named after
            // the assembly plus .g.resources. If that resource is absent, the stream is null and
            // the ResourceReader constructor throws, failing the test.
            using var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources");
            using var reader = new ResourceReader(stream);
            // Only the keys are kept, in a set, so Assert.Contains checks membership directly.
            return reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToHashSet();
        }

        private sealed class CountingPlugin : IAutoStartedPlugin
        {
            public int Started { get; private set; }

            public int Disposed { get; private set; }

            public void Start() => Started++;

            public void Dispose() => Disposed++;
        }

        /// <summary>
        /// Keys values by the setting's runtime type, so each setting class has exactly one slot.
        /// ReadSetting returns the default until something has been written for that type.
        /// </summary>
        private sealed class MemorySettingsService : ISettingsService
        {
            private readonly Dictionary<Type, object> values = new Dictionary<Type, object>();

            public T ReadSetting<T>(IReadSetting<T> setting, T defaultValue)
                => values.TryGetValue(setting.GetType(), out var value) ? (T)value : defaultValue;

            public void WriteSetting<T>(IReadSetting<T> setting, T value) => values[setting.GetType()] = value;
        }
    }
}
