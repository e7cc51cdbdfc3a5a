/*
 * Checks that the about dialog's license command asks the shell to start LicenseAgreement.rtf
 * inside the install folder given to the view model; the Shell double records the started command
 * instead of opening anything.
 */
namespace Tests.Devices
{
    using System.Diagnostics;
    using System.IO;
    using System.Threading.Tasks;
    using CameraCompanion.ApplicationWindow.About.Private;
    using CameraCompanion.Settings;
    using global::Common.OS;
    using global::Common.Telemetry;
    using Tests.Common;
    using Xunit;

    /// <summary>
    /// The menu's about dialog over the program's version setting; the shell that opens files is a
    /// double.
    /// </summary>
    public class AboutTests
    {
        [Fact]
        public async Task TheLicenseAgreementOpensFromTheInstallFolder()
        {
            var shell = new Shell();
            var about = new AboutDialogViewModel(new InstallFolder("/opt/app"), new VersionInfo(), shell, new ProductVersionProvider());

            await about.OpenLicenseAgreementCommand.ExecuteAsync();

            // Path.Combine builds the expected path with the platform's separator, the same way
            // the folder and file name are joined.
            Assert.Equal(Path.Combine("/opt/app", "LicenseAgreement.rtf"), shell.Started);
        }

        private sealed class Shell : IShell
        {
            public string Started { get; private set; }

            /// <summary>
            /// Records only the command; arguments and window style are ignored, and the start
            /// always reports success.
            /// </summary>
            public Task<bool> StartAsync(string command, string arguments = "", ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal)
            {
                this.Started = command;
                return Task.FromResult(true);
            }
        }
    }
}
