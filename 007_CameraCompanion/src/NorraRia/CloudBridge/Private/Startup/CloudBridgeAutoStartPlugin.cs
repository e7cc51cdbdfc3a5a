/*
 * Starts Cloud Bridge at application startup, using either an external instance named in local
 * settings or a locally run one. The constructor reads the external address and root password
 * once. Start, unless the app is offline, passes the password to the password store. It then
 * either records the external address and stops there, or prepares the local instance and launches
 * the runner as a background task. Dispose releases the password, cancels the runner and waits for
 * it to finish.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    using System;
    using System.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using ApplicationStartup.Services;
    using global::NorraRia.CloudBridge;
    using NorraRia.Standalone;
    using NorraRia.Standalone.Private;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using OfflineMode;

    [SingleInstance]
    internal class CloudBridgeAutoStartPlugin : IAutoStartedPlugin, IDisposable
    {
        private readonly ICloudBridgeAddressStore cloudBridgeAddressStore;
        private readonly ICloudBridgePasswordStore cloudBridgePasswordStore;
        private readonly ICloudBridgeRunner cloudBridgeRunner;
        private readonly ICloudBridgePreparer cloudBridgePreparer;
        private readonly IOfflineState offlineState;
        private readonly Uri externalCloudBridgeUri;
        private readonly SecureString externalCloudBridgePassword;
        private CancellationTokenSource cts;
        private Task task;

        public CloudBridgeAutoStartPlugin(
            ICloudBridgeAddressStore cloudBridgeAddressStore,
            ICloudBridgePasswordStore cloudBridgePasswordStore,
            ILocalServicesConfigurationSetting localServicesConfiguration,
            ICloudBridgeRunner cloudBridgeRunner,
            ICloudBridgePreparer cloudBridgePreparer,
            IOfflineState offlineState)
        {
            this.cloudBridgeAddressStore = cloudBridgeAddressStore;
            this.cloudBridgeRunner = cloudBridgeRunner;
            this.cloudBridgePreparer = cloudBridgePreparer;
            this.offlineState = offlineState;
            this.cloudBridgePasswordStore = cloudBridgePasswordStore;
            // A blank setting means no external instance. A non-blank value that is not a valid
            // absolute URI makes the Uri constructor throw, which fails construction.
            this.externalCloudBridgeUri = string.IsNullOrWhiteSpace(localServicesConfiguration.Value.ExternalCloudBridgeAddress) ? null : new Uri(localServicesConfiguration.Value.ExternalCloudBridgeAddress);
            if (!string.IsNullOrWhiteSpace(localServicesConfiguration.Value.CloudBridgeRootPassword))
            {
                // The password is copied character by character into a SecureString. It stays null
                // when the setting is blank, and Start then leaves the password store untouched.
                this.externalCloudBridgePassword = new SecureString();
                foreach (var ch in localServicesConfiguration.Value.CloudBridgeRootPassword)
                {
                    this.externalCloudBridgePassword.AppendChar(ch);
                }
            }
        }

        public void Start()
        {
            if (this.offlineState.IsOfflineMode)
            {
                Log.Info($"Not running, offline mode.");
                return;
            }

            if (this.externalCloudBridgePassword != null)
            {
                // The password is set before the address check, so it reaches the store whether an
                // external or a local instance is used.
                this.cloudBridgePasswordStore.Password = this.externalCloudBridgePassword;
            }

            if (this.externalCloudBridgeUri != null)
            {
                this.cloudBridgeAddressStore.Set(this.externalCloudBridgeUri);
                // With an external address no local runner starts, so cts and task stay null and
                // Dispose skips them.
                return;
            }

            // Preparation runs synchronously and finishes before the runner is launched.
            this.cloudBridgePreparer.PrepareCloudBridge();
            this.cts = new CancellationTokenSource();
            this.task = this.cloudBridgeRunner.RunAsync(this.cts.Token);
            this.task.FailOnFaulted();
        }

        public void Dispose()
        {
            this.externalCloudBridgePassword?.Dispose();
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
            // Exceptions from Wait are not caught here: if the runner task ends faulted or
            // cancelled, an AggregateException is thrown out of Dispose.
            this.task?.Wait();
        }
    }
}
