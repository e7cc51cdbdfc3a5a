/*
 * Checks that the language service selects the preferred language only when the install folder has
 * a subfolder with its code, that it lists the installed languages, and that it refuses to switch
 * to a language that is not installed. The container is built with a temporary install folder as
 * the entry assembly path and a PreferredLanguage setting that the test changes directly.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using Common.Localization;
using Common.Settings;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// The language choice through Common's LanguageService.
    /// </summary>
    public sealed class LanguageServiceTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance, deleted in Dispose.
        /// </summary>
        private readonly string installFolder = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));

        private readonly PreferredLanguage preferred = new PreferredLanguage();

        public void Dispose()
        {
            Directory.Delete(this.installFolder, true);
        }

        [Fact]
        public void PreferredLanguageIsUsedOnlyWhenItsFolderIsInstalled()
        {
            Directory.CreateDirectory(Path.Combine(this.installFolder, "sv"));
            // "plugins" is not a language, so only "en" and "sv" are listed; "en" is listed
            // without having a folder.
            Directory.CreateDirectory(Path.Combine(this.installFolder, "plugins"));
            var service = CommonContainer.Build(
                builder =>
                {
                    builder.RegisterInstance(new InstallFolder(this.installFolder)).As<IEntryAssemblyPath>();
                    builder.RegisterInstance(this.preferred).As<IPreferredLanguageSetting>();
                },
                "Common.Localization.Private").Resolve<ILanguageService>();

            this.preferred.Value = "sv";
            Assert.Equal("sv", service.GetSelectedLanguageCode());
            Assert.Equal(new[] { "en", "sv" }, service.GetInstalledLanguages().Select(l => l.LanguageCode));

            this.preferred.Value = "fr";
            // "fr" has no folder, so the service falls back to "en".
            Assert.Equal("en", service.GetSelectedLanguageCode());
            Assert.Throws<InvalidOperationException>(() => service.UpdateLanguage(new Language("Français", "fr")));

            // Index 1 is "sv", by the order asserted above; UpdateLanguage writes it to the
            // preferred setting.
            service.UpdateLanguage(service.GetInstalledLanguages()[1]);
            Assert.Equal("sv", this.preferred.Value);
        }
    }
}
