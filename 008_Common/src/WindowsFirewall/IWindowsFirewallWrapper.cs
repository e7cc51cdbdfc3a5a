/*
 * Reports whether the firewall is on and whether a program may use a UDP port.
 */
namespace Common.WindowsFirewall;

public interface IWindowsFirewallWrapper
{
    bool IsEnabled();
    bool IsPortAllowedForUdp(string filePath, int port = 0);
}
