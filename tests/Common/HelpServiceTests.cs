using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using Common.Help;
using Common.Localization;
using Common.OS.Private;
using Common.Settings;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Help through Common's HelpService, LanguageService and Shell; the process that would open the
    /// browser is a test double that records what it is asked to start.
    /// </summary>
    public sealed class HelpServiceTests : IDisposable
    {
        private readonly string installFolder = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(this.installFolder, true);
        }

        /// <summary>
        /// The shell opens the address as Windows' shell does (in the default browser), as .NET
        /// Framework's process start did by default.
        /// </summary>
        [Fact]
        public async Task HelpOpensTheTopicsSectionInTheSelectedLanguage()
        {
            Directory.CreateDirectory(Path.Combine(this.installFolder, "de"));
            var started = new TaskCompletionSource<ProcessStartInfo>();
            var help = CommonContainer.Build(
                builder =>
                {
                    builder.RegisterInstance(new InstallFolder(this.installFolder)).As<IEntryAssemblyPath>();
                    builder.RegisterInstance(new PreferredLanguage { Value = "de" }).As<IPreferredLanguageSetting>();
                    builder.RegisterInstance(Tests.Recordings.Double<IProcess>.Answering((name, args) => started.TrySetResult((ProcessStartInfo)args[0])));
                },
                "Common.Localization.Private",
                "Common.Help.Private",
                "Common.OS.Private").Resolve<IHelpService>();

            help.ShowHelp(HelpId.AddCamerasPage);

            var startInfo = await started.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(("https://help.vendor.example/de-de/obbevia-4#add-cameras-to-your-site", true), (startInfo.FileName, startInfo.UseShellExecute));
        }
    }
}
