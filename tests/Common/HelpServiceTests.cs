using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using Common.Help;
using Common.Localization;
using Common.OS;
using Common.Settings;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Help through Common's HelpService and LanguageService; the shell that would open the browser
    /// is a test double that records what it is asked to start.
    /// </summary>
    public sealed class HelpServiceTests : IDisposable
    {
        private readonly string installFolder = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(this.installFolder, true);
        }

        [Fact]
        public void HelpOpensTheTopicsSectionInTheSelectedLanguage()
        {
            Directory.CreateDirectory(Path.Combine(this.installFolder, "de"));
            var shell = new RecordingShell();
            var help = CommonContainer.Build(
                builder =>
                {
                    builder.RegisterInstance(new InstallFolder(this.installFolder)).As<IEntryAssemblyPath>();
                    builder.RegisterInstance(new PreferredLanguage { Value = "de" }).As<IPreferredLanguageSetting>();
                    builder.RegisterInstance(shell).As<IShell>();
                },
                "Common.Localization.Private",
                "Common.Help.Private").Resolve<IHelpService>();

            help.ShowHelp(HelpId.AddCamerasPage);

            Assert.Equal("https://help.vendor.example/de-de/obbevia-4#add-cameras-to-your-site", shell.Command);
        }

        private sealed class RecordingShell : IShell
        {
            public string Command { get; private set; }

            public Task<bool> StartAsync(string command, string arguments = "", ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal)
            {
                this.Command = command;
                return Task.FromResult(true);
            }
        }
    }
}
