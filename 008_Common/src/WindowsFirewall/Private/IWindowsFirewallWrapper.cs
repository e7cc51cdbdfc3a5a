/*
 * Abstracts two firewall queries: whether it is enabled, and whether a file's UDP port is allowed.
 */
namespace Common.WindowsFirewall.Private
{
    internal interface IWindowsFirewallWrapper
    {
        bool IsEnabled();

        bool IsPortAllowedForUdp(string filePath, int port = 0);
    }
}
