using System.Collections.Specialized;

namespace CameraCompanion.Common.Net.ParamParsers
{
    /// <summary>
    /// Finds the IPv6 address and subnet mask for the interface holding the given IPv4 address,
    /// returning an empty string when there is no match.
    /// </summary>
    public interface IParamAddressParser
    {
        /// <summary>
        /// Parse IPv6 address from Param response given ipv4Address.
        /// </summary>
        /// <param name="ipv4Address">Ipv4 address.</param>
        /// <param name="response">Parameter response. Usually retrieved using Param CGI.</param>
        /// <returns>Ipv6 address or empty string.</returns>
        string ParseIpv6Address(string ipv4Address, NameValueCollection response);

        /// <summary>
        /// Parse subnet address from Param response given ipv4Address.
        /// </summary>
        /// <param name="ipv4Address">Ipv4 address.</param>
        /// <param name="response">Parameter response. Usually retrieved using Param CGI.</param>
        /// <returns>Subnet mask or empty string.</returns>
        string ParseSubnetMask(string ipv4Address, NameValueCollection response);
    }
}
