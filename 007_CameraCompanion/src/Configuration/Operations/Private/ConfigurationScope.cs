/*
 * Marks a device as being configured for as long as a returned disposable lives. Begin adds the
 * serial number to the shared devices-in-configuration list, and the returned scope removes it
 * again when disposed. This single instance makes both changes under one lock.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using System;
    using Telvonex.Core.DependencyInjection;
    using global::Common;

    [SingleInstance]
    internal class ConfigurationScope : IConfigurationScope
    {
        private readonly IDevicesInConfigurationService devicesInConfigurationService;
        private readonly object syncRoot = new object();

        public ConfigurationScope(IDevicesInConfigurationService devicesInConfigurationService)
        {
            this.devicesInConfigurationService = devicesInConfigurationService;
        }

        public IDisposable Begin(SerialNumber serialNumber)
        {
            lock (syncRoot)
            {
                devicesInConfigurationService.Add(serialNumber);
            }

            return new Scope(serialNumber,
                s =>
                {
                    lock (syncRoot)
                    {
                        devicesInConfigurationService.Remove(s);
                    }
                });
        }

        private class Scope : IDisposable
        {
            private readonly SerialNumber serialNumber;
            /// <summary>
            /// Typed to take a string, so the SerialNumber is converted to a string when the action
            /// is invoked. The lambda in Begin passes that string back to Remove.
            /// </summary>
            private readonly Action<string> disposeAction;

            public Scope(SerialNumber serialNumber, Action<string> disposeAction)
            {
                this.serialNumber = serialNumber;
                this.disposeAction = disposeAction;
            }

            /// <summary>
            /// Each call runs the removal again, so a scope should be disposed once. A second call
            /// would remove one more matching entry if another scope for the same device is still
            /// open.
            /// </summary>
            public void Dispose()
            {
                disposeAction.Invoke(serialNumber);
            }
        }
    }
}
