// Starts the cloud service stand-in on its own, for a run of the program: on 127.0.0.1 at the port
// given (else a free one), with the WebRTC releases given (--webrtc=TRACK:VERSION), until it is
// stopped (Ctrl+C or a termination signal). It prints the NorraRiaAddresses setting that points the
// program at it, as the program's application settings file (ApplicationSettings.xml in its data
// folder) takes it.
namespace CloudService
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    internal static class Program
    {
        public static async Task Main(string[] args)
        {
            await using var service = await CloudServiceStandIn.StartAsync(args.Length > 0 && int.TryParse(args[0], out var port) ? port : 0);
            foreach (var release in args.Where(a => a.StartsWith("--webrtc=", StringComparison.Ordinal)))
            {
                // TRACK:VERSION, a release of the devices' WebRTC part that onboarding installs.
                service.ReleaseWebRtc(release.Substring(9).Split(':')[0], release.Split(':').Last());
            }

            var address = service.Address.ToString();
            Console.WriteLine($@"<settings version=""2"" description=""ApplicationSettings"">
  <group>
    <NorraRiaAddressesSetting>
      <NorraRiaAddresses>
        <BaseAddressFormat>{service.BaseAddressFormat}</BaseAddressFormat>
        <VapixServiceAddress>{address}</VapixServiceAddress>
        <VmsApiAddress>{address}vms/graphql</VmsApiAddress>
        <TokenizerServiceAddress>{address}</TokenizerServiceAddress>
        <WebRtcServiceAddress>{address}</WebRtcServiceAddress>
        <CompanionStorageServiceAddress>{address}</CompanionStorageServiceAddress>
        <InDeviceDiagnosticsServiceAddress>{address}</InDeviceDiagnosticsServiceAddress>
        <TokenEndpoint>{service.TokenEndpoint}</TokenEndpoint>
        <AuthorizationEndpoint>{service.AuthorizationEndpoint}</AuthorizationEndpoint>
        <RevocationEndpoint>{service.RevocationEndpoint}</RevocationEndpoint>
      </NorraRiaAddresses>
    </NorraRiaAddressesSetting>
  </group>
</settings>");
            // Ctrl+C or a termination signal ends it (a second one ends it at once).
            var stopped = new TaskCompletionSource();
            Action<PosixSignalContext> stop = signal => signal.Cancel = stopped.TrySetResult();
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, stop);
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop);
            await stopped.Task;
        }
    }
}
