/*
 * Supplies per-environment settings: a base address format string, the addresses of several named
 * services, and the environment name that the cloud bridge configuration call also takes.
 */
namespace NorraRia
{
    public interface IEnvironmentProvider
    {
        string BaseAddressFormat { get; }

        string VapixServiceAddress { get; }

        string WebRtcServiceAddress { get; }

        string CompanionStorageServiceAddress { get; }

        string InDeviceDiagnosticsServiceAddress { get; }

        string VmsApiAddress { get; }

        string ConnectEnvironment { get; }

        string TokenizerServiceAddress { get; }
    }
}
