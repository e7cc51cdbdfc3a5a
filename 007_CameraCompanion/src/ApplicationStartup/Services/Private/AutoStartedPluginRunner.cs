/*
 * Runs every injected auto-started plugin once and disposes them all at shutdown, with one lock so
 * Start and Dispose never overlap. After Dispose, Start does nothing, and a second Start only logs
 * a warning.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    [SingleInstance]
    internal class AutoStartedPluginRunner : IAutoStartedPluginRunner, IDisposable
    {
        private readonly IEnumerable<IAutoStartedPlugin> autoStartedPlugins;
        private bool isStarted;
        private bool isDisposed;
        private readonly object locker = new object();

        public AutoStartedPluginRunner(IEnumerable<IAutoStartedPlugin> autoStartedPlugins)
        {
            this.autoStartedPlugins = autoStartedPlugins;
        }

        public void Start()
        {
            lock (this.locker)
            {
                if (this.isDisposed)
                {
                    return;
                }

                if (this.isStarted)
                {
                    Log.Warn("Attempted to start auto started plugins more than once.");
                    return;
                }

                Log.Info("Starting plugins");
                foreach (var plugin in this.autoStartedPlugins)
                {
                    plugin.Start();
                }
                Log.Info($"Plugins started");
                // Set only after the loop finishes, so if a plugin's Start throws, the flag stays
                // false and a later Start runs every plugin again, including ones already started.
                this.isStarted = true;
            }
        }

        public void Dispose()
        {
            lock (this.locker)
            {
                if (this.isDisposed)
                {
                    return;
                }
                Log.Info("Disposing plugins");

                // Each plugin is disposed whether or not Start ever ran.
                foreach (var plugin in this.autoStartedPlugins)
                {
                    Log.Debug($"Disposing {plugin}");
                    plugin.Dispose();
                }

                Log.Info("Disposed plugins");
                // Marked last, so a throwing plugin Dispose leaves the runner undisposed and open
                // to another attempt.
                this.isDisposed = true;
            }
        }
    }
}
