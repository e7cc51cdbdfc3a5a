/*
 * Collects the string keys of device network parameters for name servers and DHCP use, plus a
 * literal no value, for DNS installation.
 */
namespace CameraCompanion.SetupWizard.DnsInstallation.Private
{
    /// <summary>
    /// DNS vapix parameters.
    /// </summary>
    internal static class DnsVapixParameters
    {
        internal const string ActualNameServer1 = "Network.Resolver.NameServer1";
        internal const string ActualNameServer2 = "Network.Resolver.NameServer2";
        internal const string StaticDnsServer1 = "Network.DNSServer1";
        internal const string StaticDnsServer2 = "Network.DNSServer2";
        internal const string ObtainFromDhcp = "Network.Resolver.ObtainFromDHCP";
        internal const string NoParameter = "no";
    }
}
