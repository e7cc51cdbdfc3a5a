// Stand-in for a device reached through the cloud relay: the relay (stubs/p2pproxy) gives each device
// it carries a port on this machine, and there names the serial number of the device it carries to a
// request with the relay's own credentials.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;

namespace Telvonex.Vapix
{
    internal static class DeviceRelay
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };

        /// <summary>
        /// The held device (by the serial number it reports) that the relay carries at the address and
        /// port, when the address is this machine's and the port is a relay's; else null.
        /// </summary>
        public static DeviceRecord Carried(VapixDevice device, IEnumerable<DeviceRecord> held)
        {
            if (!IPAddress.TryParse(device.Address, out var address) || !IPAddress.IsLoopback(address) || device.Port == 80 || device.Port <= 0)
            {
                return null;
            }

            string serialNumber;
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, $"http://{device.Address}:{device.Port}/");
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes($"{device.Credentials?.UserName}:{device.Credentials?.Password}")));
                using var response = Client.Send(request);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                serialNumber = JsonNode.Parse(response.Content.ReadAsStream())?["serialID"]?.GetValue<string>();
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is global::System.Text.Json.JsonException || e is InvalidOperationException)
            {
                return null;
            }

            return serialNumber == null ? null : held.FirstOrDefault(d =>
                d.Parameters.TryGetValue(Parameters.Properties.System.SerialNumber, out var own) && string.Equals(own, serialNumber, StringComparison.OrdinalIgnoreCase));
        }
    }
}
