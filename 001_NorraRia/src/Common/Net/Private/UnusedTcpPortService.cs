/*
 * Finds a free local port in a range by checking the system's active TCP listeners, UDP listeners
 * and TCP connections, and also the ports this service has already handed out. Ports stay in
 * usedPorts for good, so one instance never returns the same port twice, even if nothing has bound
 * it yet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace NorraRia.Common.Net.Private
{
  [SingleInstance]
  internal class UnusedTcpPortService : IUnusedTcpPortService
  {
    private readonly HashSet<int> usedPorts = new HashSet<int>();

    public bool TryGetUnusedTcpPort(int start, int end, out int unusedPort)
    {
      Parameter.Requires(start > 0 && start < 65535);
      Parameter.Requires(end > 0 && end <= 65535);
      Parameter.Requires(start < end);

      // Evaluate current system tcp connections
      var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
      var tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();
      var udpConnInfoArray = ipGlobalProperties.GetActiveUdpListeners();
      var tcpConnInformationArray = ipGlobalProperties.GetActiveTcpConnections();

      // end is exclusive: start 5000 and end 5003 check only 5000, 5001 and 5002.
      for (int port = start; port < end; port++)
      {
        if (!usedPorts.Contains(port)
         && tcpConnInfoArray.All(c => c.Port != port)
         && udpConnInfoArray.All(c => c.Port != port)
         && tcpConnInformationArray.All(c => c.LocalEndPoint.Port != port))
        {
          unusedPort = port;
          usedPorts.Add(port);
          return true;
        }
      }

      Log.Error($"No port found in port range {start} - {end}.");
      // Zero is returned only together with false and is not a usable port.
      unusedPort = 0;
      return false;
    }
  }
}
