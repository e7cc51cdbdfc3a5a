/*
 * Logs a snapshot of the machine, then logs changes to power mode, session, clock, display, input
 * language and WPF render tier, plus screen saver state found by polling. Start writes the
 * snapshot, subscribes the handlers and arms a one-shot timer. Dispose unsubscribes the same
 * handlers and disposes the timer. The timer and the last screen saver state are static, so they
 * are shared by the whole process. Every handler only writes to the log.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Microsoft.Win32;
using InputLanguageEventArgs = System.Windows.Input.InputLanguageEventArgs;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    using System.Windows.Forms;

    [SingleInstance]
    internal class ComputerStateMonitor : IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// Built with only a callback, so it does not fire until Start calls Change. Each tick is
        /// one-shot and the callback re-arms it, so no two checks run at once even if one is slow.
        /// </summary>
        private static readonly System.Threading.Timer ScreenSaverPoller = new System.Threading.Timer(ScreensaverStateCheck);
        private const int PollerInterval = 1000;
        private const int SpiGetScreensaverRunning = 114;
        /// <summary>
        /// Last state seen by the poller. It starts false, so the first check logs only if the
        /// screen saver is already running.
        /// </summary>
        private static bool oldIsScreensaverActive;

        public void Start()
        {
            Log.Info("Starting monitoring computer states");
            // The snapshot is written before any handler is subscribed, so it comes ahead of every
            // change entry in the log.
            LogComputerInfo();

            RenderCapability.TierChanged += this.TierChanged;

            SystemEvents.PowerModeChanged += PowerModeChanged;

            SystemEvents.SessionSwitch += SessionSwitch;

            SystemEvents.SessionEnding += SessionEnding;

            SystemEvents.SessionEnded += SessionEnded;

            SystemEvents.TimeChanged += TimeChanged;

            SystemEvents.DisplaySettingsChanging += DisplaySettingsChanging;

            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;

            InputLanguageManager.Current.InputLanguageChanging += InputLanguageChanging;

            InputLanguageManager.Current.InputLanguageChanged += InputLanguageChanged;
            
            // Due in PollerInterval milliseconds with an infinite period, which gives a single
            // tick; ScreensaverStateCheck schedules the next one.
            ScreenSaverPoller.Change(PollerInterval, Timeout.Infinite);

            Log.Info("Started monitoring computer states");
        }
        public void Dispose()
        {
            Log.Info("Stopping monitoring computer states");
            // Removing a method group works for the static handlers because a new delegate to the
            // same static method equals the one added. TierChanged is an instance handler and
            // matches only for this same instance.
            RenderCapability.TierChanged -= this.TierChanged;
            SystemEvents.PowerModeChanged -= PowerModeChanged;
            SystemEvents.SessionSwitch -= SessionSwitch;
            SystemEvents.SessionEnding -= SessionEnding;
            SystemEvents.SessionEnded -= SessionEnded;
            SystemEvents.TimeChanged -= TimeChanged;
            SystemEvents.DisplaySettingsChanging -= DisplaySettingsChanging;
            SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
            InputLanguageManager.Current.InputLanguageChanging -= InputLanguageChanging;
            InputLanguageManager.Current.InputLanguageChanged -= InputLanguageChanged;
            ScreenSaverPoller.Dispose();
            Log.Info("Stopped monitoring computer states");
        }

        private static void LogComputerInfo()
        {
            Log.Info("OS version is: " + Environment.OSVersion.VersionString);
            Log.Info(".NET version is: " + Environment.Version);
            Log.Info("Is 64-bit operating system: {0}", Environment.Is64BitOperatingSystem);
            Log.Info("Processor count: {0}", Environment.ProcessorCount);

            Log.Info("Primary screen display settings are {0}x{1}", SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);

            
            Log.Info("Virtual screen display settings are {0}x{1}", SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);


            Log.Info("Number of screens: {0}", Screen.AllScreens.Length);

            Log.Info("Machine name: {0}", Environment.MachineName);
            Log.Info("Current user: {0}", Environment.UserName);
            Log.Info("Current domain user: {0}", Environment.UserDomainName);


            // Uses its own RenderTierHelper, so a TypeLoadException while reading the tier yields
            // null and a warning rather than an exception out of Start.
            int? tier = new RenderTierHelper().GetRenderCapabilityTier();

            if (!tier.HasValue)
            {
                Log.Warn("Unable to read RenderCapability.Tier");
            }
            else
            {
                // Tier 0 means no graphics hardware acceleration and tier 1 only partial
                // acceleration, so both are logged as warnings; any higher value is logged as
                // info.
                if (tier.Value == 0)
                {
                    Log.Warn("RenderCapability.Tier == " + tier + "Graphics hardware acceleration is not supported.");
                }
                else if (tier.Value == 1)
                {
                    Log.Warn("RenderCapability.Tier == " + tier);
                }
                else
                {
                    Log.Info("RenderCapability.Tier == " + tier);
                }
            }

            Log.Info("Maximum hardware texture size {0}", RenderCapability.MaxHardwareTextureSize);
        }

        private static void SessionEnded(object sender, SessionEndedEventArgs e)
        {
            Log.Info("Session ended reason: " + e.Reason);
        }

        private static void SessionEnding(object sender, SessionEndingEventArgs e)
        {
            Log.Info("Session ending reason: " + e.Reason);
        }

        /// <summary>
        /// Logs the same three values as DisplaySettingsChanged, so the two entries can be compared
        /// around a change.
        /// </summary>
        private static void DisplaySettingsChanging(object sender, EventArgs e)
        {
            Log.Info("Display settings is changing, current Primary {0}x{1}", SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);

            Log.Info("Display settings is changing, Virtual screen display settings are {0}x{1}", SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);

            Log.Info("Display settings is changing, screen count: {0}", Screen.AllScreens.Length);
        }

        private static void DisplaySettingsChanged(object sender, EventArgs e)
        {
            Log.Info("Display settings has changed, current Primary {0}x{1}",
                SystemParameters.PrimaryScreenWidth,
                SystemParameters.PrimaryScreenHeight);

            Log.Info(
                "Display settings has changed, Virtual screen display settings are {0}x{1}",
                SystemParameters.VirtualScreenWidth,
                SystemParameters.VirtualScreenHeight);

            Log.Info("Display settings has changed, screen count: {0}", Screen.AllScreens.Length);
        }

        private static void TimeChanged(object sender, EventArgs e)
        {
            Log.Info("Time has changed to local: {0}, UTC: {1}", DateTime.Now, DateTime.UtcNow);
        }

        private static void SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            Log.Info("Session switched reason: " + e.Reason);
        }

        private static void PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            Log.Info("Power mode changed to mode: " + e.Mode);
        }

        private static void InputLanguageChanging(object sender, InputLanguageEventArgs e)
        {
            Log.Info("Input language changing {0} => {1}", e.PreviousLanguage, e.NewLanguage);
        }

        private static void InputLanguageChanged(object sender, InputLanguageEventArgs e)
        {
            Log.Info("Input language changed {0} => {1}", e.PreviousLanguage, e.NewLanguage);
        }

        private void TierChanged(object sender, EventArgs e)
        {
            // The tier number sits in the high word of the raw value, so it is shifted right by
            // 16; for example, 0x00020000 becomes 2. The hash code tells instances apart in the
            // log.
            Log.Info("{0} Tier Changed - {1}.", this.GetHashCode(), RenderCapability.Tier >> 16);
        }

        private static void ScreensaverStateCheck(object dummy)
        {
            var isScreensaverActive = IsScreensaverActive();

            // Only transitions are logged, so a steady state writes nothing on each one-second
            // check.
            if (isScreensaverActive != oldIsScreensaverActive)
            {
                Log.Info("Screen saver changed state: " + isScreensaverActive);
                oldIsScreensaverActive = isScreensaverActive;
            }

            // Re-armed at the end of every check, so the next poll starts a full interval after
            // this one finishes.
            ScreenSaverPoller.Change(PollerInterval, Timeout.Infinite);
        }

        private static bool IsScreensaverActive()
        {
            int bIsActive = 0;
            try
            {
                // SystemParametersInfo returns nonzero on success and writes the running flag into
                // bIsActive. On failure, execution falls through and the method reports false.
                if (NativeMethods.SystemParametersInfo(SpiGetScreensaverRunning, 0, ref bIsActive, 0) != 0)
                {
                    return bIsActive != 0;
                }
            }
            catch (DllNotFoundException ex)
            {
                // DllNotFoundException and Win32Exception are logged and treated as not running,
                // so the poller keeps going.
                Log.Error("Could not poll screen saver: {0}", ex);
            }
            catch (Win32Exception ex)
            {
                Log.Error("Could not poll screen saver: {0}", ex);
            }

            return false;
        }
    }
}
