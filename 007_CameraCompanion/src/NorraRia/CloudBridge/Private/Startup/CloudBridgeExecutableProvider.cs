/*
 * Resolves the path of the cloud bridge executable once, in the constructor. An installed app uses
 * the update manager's root app directory; otherwise the entry assembly's folder is used, falling
 * back to the app domain base directory when there is no entry assembly.
 */
using System.IO;
using System.Reflection;
using NorraRia.CloudBridge;
using CameraCompanion.Wrappers.Squirrel;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    internal class CloudBridgeExecutableProvider : ICloudBridgeExecutableProvider
    {
        private readonly IUpdateManagerWrapper updateManagerWrapper;

        public string FileName { get; } = "p2pproxy.exe";
        public string ProcessName { get; } = "p2pproxy";

        public CloudBridgeExecutableProvider(IUpdateManagerWrapper updateManagerWrapper)
        {
            this.updateManagerWrapper = updateManagerWrapper;
            // FileName is already set by its initializer here, so GetFilePath can use it together
            // with updateManagerWrapper.
            FilePath = GetFilePath();
        }

        public string FilePath { get; }

        private string GetFilePath()
        {
            if (updateManagerWrapper.IsInstalledApp)
            {
                return Path.Combine(updateManagerWrapper.RootAppDirectory, FileName);
            }

            return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) 
                                ?? System.AppDomain.CurrentDomain.BaseDirectory, FileName);
        }
    }
}
