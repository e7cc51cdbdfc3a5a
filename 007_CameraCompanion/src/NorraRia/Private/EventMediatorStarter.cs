/*
 * Chooses how events are delivered at application start, based on the operating-system version.
 * Windows 7 or earlier gets the event poller. Later versions get the event-stream listener plus
 * the connectivity checker starter. Dispose releases all three starters, whichever were started.
 */
namespace CameraCompanion.NorraRia.Private
{
    using System;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using NorraRia;
    using NorraRia.Events;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Common.Constants;

    [SingleInstance]
    internal class EventMediatorStarter : IAutoStartedPlugin
    {
        private readonly IEventStreamListenerStarter eventStreamListenerStarter;
        private readonly IConnectivityCheckerStarter connectivityCheckerStarter;
        private readonly IEventPollerStarter eventPollerStarter;

        public EventMediatorStarter(IEventStreamListenerStarter eventStreamListenerStarter, IConnectivityCheckerStarter connectivityCheckerStarter, IEventPollerStarter eventPollerStarter)
        {
            this.eventStreamListenerStarter = eventStreamListenerStarter;
            this.connectivityCheckerStarter = connectivityCheckerStarter;
            this.eventPollerStarter = eventPollerStarter;
        }

        public void Start()
        {
            var osVersion = Environment.OSVersion.Version;
            // Building a new Version from major and minor drops the build and revision parts, so
            // only those two parts are compared. A result of zero or less means the same as the
            // constant or older.
            if (new Version(osVersion.Major, osVersion.Minor).CompareTo(WindowsVersionConstants.Windows7) <= 0)
            {
                Log.Info("OS Version is Windows 7 or earlier, starting event poller.");
                eventPollerStarter.Start();
            }
            else
            {
                Log.Info("OS Version is Windows 8 or later, starting event listener and connectivity poller.");
                eventStreamListenerStarter.Start();
                connectivityCheckerStarter.Start();
            }
        }

        public void Dispose()
        {
            eventStreamListenerStarter?.Dispose();
            eventPollerStarter?.Dispose();
            connectivityCheckerStarter?.Dispose();
        }
    }
}
