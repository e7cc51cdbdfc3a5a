/*
 * Runs InitialSetupService.Run with its process launcher replaced and checks the result it maps
 * from the helper. In the first test the launcher records the start info the service asked for. It
 * then runs the built helper DLL from the program's build folder under dotnet, passing only the
 * first quoted argument, so the helper refuses the count and logs it. In the second the launcher
 * runs a shell command that exits with code 3 from an empty folder where no log exists, and the
 * service must still return UnexpectedError.
 */
namespace Tests.Start
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Autofac;
    using CameraCompanion.ApplicationUtilities;
    using CameraCompanion.ApplicationUtilities.Private;
    using global::Common.Settings;
    using global::NorraRia.ProcessHelper;
    using Tests.Cameras;
    using Xunit;

    /// <summary>
    /// The first run's firewall helper as it ships beside RalreNor. InitialSetupService asks for
    /// RalreNorInitialSetup.exe, which this machine cannot start: the program's process wrapper
    /// runs the built helper under dotnet instead, given the service's first argument alone.
    /// </summary>
    public class InitialSetupTests
    {
        /// <summary>
        /// The program's build output, found relative to the test binary's own folder.
        /// </summary>
        private static readonly string ProgramFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../007_CameraCompanion/bin/Debug/net10.0-windows10.0.19041.0"));

        [Fact]
        public void TheHelperRefusesAWrongArgumentCount()
        {
            using var container = ProgramContainer.Build(builder => builder.RegisterInstance<IEntryAssemblyPath>(new ProgramFolderPath()));
            var processes = container.Resolve<Func<ProcessStartInfo, IProcessWrapper>>();
            ProcessStartInfo asked = null;
            var service = new InitialSetupService(
                container.Resolve<global::NorraRia.CloudBridge.ICloudBridgeExecutableProvider>(),
                info =>
                {
                    asked = info;
                    // Keeps the text before the first """ """ separator and restores the closing
                    // quotes, so the helper gets the first argument alone.
                    string ruleName = info.Arguments.Split("\"\"\" \"\"\"")[0] + "\"\"\"";
                    // Runs the helper as the .dll of the requested file name from the program
                    // folder, under dotnet.
                    return processes(new ProcessStartInfo("dotnet", $"\"{Path.Combine(ProgramFolder, Path.ChangeExtension(info.FileName, ".dll"))}\" {ruleName}"));
                },
                container.Resolve<global::Common.FileSystem.IFileSystemOperations>(),
                container.Resolve<IEntryAssemblyPath>());

            // With one argument the helper reports InvalidArguments.
            Assert.Equal(InitialSetupResult.InvalidArguments, service.Run());
            // Elevated (runas), which only the shell does.
            Assert.Equal(("RalreNorInitialSetup.exe", "runas", true), (asked.FileName, asked.Verb, asked.UseShellExecute));
            // The helper writes its log into the program folder, which is also the entry assembly
            // path given to the service.
            Assert.Contains("got 1 arguments", File.ReadAllText(Path.Combine(ProgramFolder, "InitialSetup.log")));
        }

        [Fact]
        public void AHelperFailureThatLeftNoLogStillGivesItsResult()
        {
            using var container = ProgramContainer.Build(builder => builder.RegisterInstance<IEntryAssemblyPath>(new EmptyFolderPath()));
            var processes = container.Resolve<Func<ProcessStartInfo, IProcessWrapper>>();
            var service = new InitialSetupService(
                container.Resolve<global::NorraRia.CloudBridge.ICloudBridgeExecutableProvider>(),
                info => processes(new ProcessStartInfo("sh", "-c \"exit 3\"")),
                container.Resolve<global::Common.FileSystem.IFileSystemOperations>(),
                container.Resolve<IEntryAssemblyPath>());

            // No log exists in the empty folder, so the result comes from the failed run alone.
            Assert.Equal(InitialSetupResult.UnexpectedError, service.Run());
        }

        private sealed class EmptyFolderPath : IEntryAssemblyPath
        {
            /// <summary>
            /// A new empty temporary folder for each instance.
            /// </summary>
            public string Value { get; } = Directory.CreateTempSubdirectory().FullName;
        }

        private sealed class ProgramFolderPath : IEntryAssemblyPath
        {
            public string Value => ProgramFolder;
        }
    }
}
