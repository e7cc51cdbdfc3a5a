/*
 * Tells whether an address string is link-local. The IPv4 check is a plain ordinal prefix test on
 * the text, while the IPv6 check parses the string and asks IPAddress.
 */
namespace Common.Net
{
    using global::System;
    using global::System.Net;
    using Telvonex.Core.Contracts;

    public static class LinkLocalIdentifier
    {
        private const string LinkLocalPrefix = "169.254.";

        public static bool IsAddressLinkLocal(string address)
        {
            return address.StartsWith(LinkLocalPrefix, StringComparison.Ordinal);
        }

        public static bool IsIpv6LinkLocalAddress(string address)
        {
            Parameter.RequiresNotNull(address);
            return IPAddress.TryParse(address, out var ipAddress) && ipAddress.IsIPv6LinkLocal;
        }
    }
}
