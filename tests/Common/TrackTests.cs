/*
 * Checks that telemetry events reach the registered ITelemetryInstance through Track: once from a
 * command's execution, and once for every TelemetryLabel sent directly. StartTrack builds Common's
 * container with recording telemetry, an always-on telemetry switch, a firewall double, a temp
 * install folder and a language setting, then resolves Track; both tests call it before sending
 * anything, so events land in their own RecordingTelemetry. Track.Event is a static call, so these
 * tests share whatever Track holds, and the xUnit collection keeps classes in the Track collection
 * from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Common.Commands;
using Common.Localization;
using Common.Settings;
using Common.Telemetry;
using Common.WindowsFirewall;
using Telvonex.Telemetry;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Telemetry through Common's Track and a command. The telemetry library, the telemetry switch
    /// (007) and the firewall (COM) are test doubles.
    /// </summary>
    [Collection("Track")]
    public sealed class TrackTests
    {
        [Fact]
        public void ExecutedCommandIsTrackedAsUsageUnderItsName()
        {
            var telemetry = new RecordingTelemetry();
            // Must run before the command executes, because executing the command reports through
            // Track.
            StartTrack(telemetry);

            // Execute on CommandBase yields one Usage event labelled "Command event" that carries
            // the command's TrackName under the Name property.
            new SaveCommand().Execute();

            // Assert.Single fails if the command sent no event or several, and deconstructs the
            // one recorded tuple.
            var (category, label, properties) = Assert.Single(telemetry.Events);
            Assert.Equal("Usage", category);
            Assert.Equal("Command event", label);
            Assert.Equal("Save", properties["Name"]);
        }

        [Fact]
        public void EveryLabelIsSentUnderItsText()
        {
            var telemetry = new RecordingTelemetry();
            StartTrack(telemetry);

            // Every label is sent under Usage; the count check below shows none was dropped, and
            // the second check shows each sent label text is non-empty.
            foreach (var label in Enum.GetValues<TelemetryLabel>())
            {
                Track.Event(TelemetryCategory.Usage, label);
            }

            Assert.Equal(Enum.GetValues<TelemetryLabel>().Length, telemetry.Events.Count);
            // Item2 is the label text passed to ITelemetryInstance.Event.
            Assert.DoesNotContain(telemetry.Events, e => string.IsNullOrEmpty(e.Item2));
        }

        /// <summary>
        /// Registers the doubles by instance, so the caller keeps the very RecordingTelemetry that
        /// receives events; the strings name the namespaces passed to CommonContainer.Build. The
        /// resolved Track is discarded, because the resolve itself is the step that's needed.
        /// </summary>
        internal static void StartTrack(RecordingTelemetry telemetry)
        {
            CommonContainer.Build(
                builder =>
                {
                    builder.RegisterInstance(telemetry).As<ITelemetryInstance>();
                    builder.RegisterInstance(new TelemetryOn()).As<ITelemetryConfiguration>();
                    builder.RegisterInstance(new NoFirewall()).As<IWindowsFirewallWrapper>();
                    builder.RegisterInstance(new InstallFolder(Path.GetTempPath())).As<IEntryAssemblyPath>();
                    builder.RegisterInstance(new PreferredLanguage()).As<IPreferredLanguageSetting>();
                },
                "Common.Telemetry",
                "Common.Telemetry.Private",
                "Common.Localization.Private").Resolve<Track>();
        }

        /// <summary>
        /// A command that can always execute and does nothing, so the only observable effect of
        /// Execute is the tracking under TrackName "Save".
        /// </summary>
        private sealed class SaveCommand : CommandBase
        {
            public override string TrackName => "Save";

            public override bool CanExecute(object parameter = null) => true;

            public override void ExecuteCommand(object parameter = null)
            {
            }
        }

        /// <summary>
        /// Records each Event call in order and ignores exceptions, disabling and flushing; it is
        /// internal so other test classes can pass it to StartTrack.
        /// </summary>
        internal sealed class RecordingTelemetry : ITelemetryInstance
        {
            public List<(string, string, IDictionary<string, string>)> Events { get; } = new List<(string, string, IDictionary<string, string>)>();

            public void Event(string category, string label, IDictionary<string, string> properties) => this.Events.Add((category, label, properties));

            public void Exception(string category, Exception exception, bool isFatal, IDictionary<string, string> properties)
            {
            }

            public void Disable(bool disable)
            {
            }

            public void Flush()
            {
            }
        }

        /// <summary>
        /// Reports telemetry as always enabled, so sending is never switched off.
        /// </summary>
        private sealed class TelemetryOn : ITelemetryConfiguration
        {
            public bool SendTelemetry => true;
        }

        /// <summary>
        /// Firewall double: it reports the firewall as disabled and every UDP port as allowed.
        /// </summary>
        private sealed class NoFirewall : IWindowsFirewallWrapper
        {
            public bool IsEnabled() => false;

            public bool IsPortAllowedForUdp(string filePath, int port = 0) => true;
        }
    }
}
