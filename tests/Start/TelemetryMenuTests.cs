namespace Tests.Start
{
    using System;
    using System.Linq;
    using Autofac;
    using CameraCompanion.Telemetry;
    using global::Common.Telemetry;
    using global::Common.WindowsFirewall;
    using log4net.Appender;
    using Telvonex.Telemetry;
    using Xunit;

    /// <summary>
    /// The help menu's telemetry choice. Its dialog's view model does not load here (its HelpVisibility
    /// override names WPF's Visibility), so the test does what the dialog's OK does: it writes the
    /// setting, then switches the service. Windows' firewall (COM, which Track's system information
    /// reads) is not on this machine. What telemetry sends is read from the program's log, where
    /// the telemetry library writes it.
    /// </summary>
    [Collection("Track")]
    public sealed class TelemetryMenuTests
    {
        [Fact]
        public void TurningSendingOffStopsTrackSending()
        {
            using var container = Tests.Cameras.ProgramContainer.Build(b => b.RegisterInstance(new NoFirewall()).As<IWindowsFirewallWrapper>());
            container.Resolve<Track>();
            var service = container.Resolve<ITelemetrySettingService>();
            var mark = Guid.NewGuid().ToString("N");
            var sent = new MemoryAppender();
            var logger = (log4net.Repository.Hierarchy.Logger)log4net.LogManager.GetLogger(typeof(Telvonex.Core.Logging.Log).Assembly, typeof(ITelemetryInstance).Namespace + ".Private.TelemetryInstance").Logger;
            logger.Hierarchy.Configured = true;
            logger.AddAppender(sent);

            Track.Event(TelemetryCategory.Usage, "before " + mark, null);
            Assert.True(service.IsEnabled);
            container.Resolve<ISendTelemetrySetting>().Value = false;
            service.Disable();
            Track.Event(TelemetryCategory.Usage, "after " + mark, null);
            logger.RemoveAppender(sent);

            var logged = string.Join("\n", sent.GetEvents().Select(e => e.RenderedMessage));
            Assert.Contains("Usage/before " + mark, logged);
            Assert.DoesNotContain("after " + mark, logged);
            Assert.False(service.IsEnabled);
        }

        private sealed class NoFirewall : IWindowsFirewallWrapper
        {
            public bool IsEnabled() => false;

            public bool IsPortAllowedForUdp(string filePath, int port = 0) => true;
        }
    }
}
