// Stand-in for the network camera or recorder's own web server: a device that DeviceHost holds at 127.0.0.1
// on a port of its own answers there the plain HTTP requests that the program makes to a device itself
// (the brand page; an I/O port's pulse), from the state DeviceHost keeps for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Telvonex.Vapix
{
    public static partial class DeviceHost
    {
        /// <summary>
        /// The device at an address and port: a device served at 127.0.0.1 (Serve) is told apart by its
        /// port; any other address is one device whatever the port.
        /// </summary>
        public static DeviceRecord Of(string address, int port)
        {
            var served = $"{address}:{port}";
            return Of(Holds(served) ? served : address);
        }

        /// <summary>
        /// A served device whose certificate is activated answers HTTPS where a device does, at port
        /// 443 of its address, 127.0.0.1 (where the program moves it as it switches to HTTPS): it is
        /// then also <c>Of("127.0.0.1", 443)</c>, the last one activated where several are served.
        /// </summary>
        internal static void ServeHttps(DeviceRecord device)
        {
            if (HostOf(device) != device.Address)
            {
                Devices[$"{IPAddress.Loopback}:443"] = device;
            }
        }

        /// <summary>The address a device is at: a served device's is 127.0.0.1, without the port it is told apart by.</summary>
        internal static string HostOf(DeviceRecord device)
        {
            return device.Address.StartsWith($"{IPAddress.Loopback}:", StringComparison.Ordinal) ? IPAddress.Loopback.ToString() : device.Address;
        }

        /// <summary>
        /// A new device at 127.0.0.1, which listens for HTTP on a port of its own that the system
        /// gives; the port. The device is then <c>Of("127.0.0.1", port)</c>.
        /// </summary>
        public static int Serve()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Of($"{IPAddress.Loopback}:{port}");
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => AnswerAsync(client, port));
                }
            });
            return port;
        }

        private static async Task AnswerAsync(TcpClient client, int port)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = await reader.ReadLineAsync();
                if (string.IsNullOrEmpty(requestLine))
                {
                    return;
                }

                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (var line = await reader.ReadLineAsync(); !string.IsNullOrEmpty(line); line = await reader.ReadLineAsync())
                {
                    var colon = line.IndexOf(':');
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }

                var target = new Uri(new Uri($"http://127.0.0.1:{port}"), requestLine.Split(' ')[1]);
                var (status, body) = Answer(target, headers.TryGetValue("Authorization", out var authorization) ? authorization : null, port);
                var content = Encoding.UTF8.GetBytes(body);
                var head = $"HTTP/1.1 {(int)status} {status}\r\nContent-Type: {(body.StartsWith("{") ? "application/json" : "text/plain")}\r\n" +
                    (status == HttpStatusCode.Unauthorized ? "WWW-Authenticate: Basic realm=\"device\"\r\n" : string.Empty) +
                    $"Content-Length: {content.Length}\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                await stream.WriteAsync(content);
            }
        }

        private static (HttpStatusCode, string) Answer(Uri target, string authorization, int port)
        {
            var device = new VapixDevice(IPAddress.Loopback.ToString(), port, Credentials(authorization));
            try
            {
                switch (target.AbsolutePath)
                {
                    // Open to anyone, as on the device: its brand parameters.
                    case "/telvonex-cgi/prod_brand_info/getbrand.cgi":
                        var state = Reachable(device);
                        lock (state)
                        {
                            var brand = new[] { "Brand", "ProdFullName", "ProdShortName", "ProdNbr", "ProdType" }
                                .ToDictionary(n => n, n => state.Parameters.TryGetValue("Brand." + n, out var value) ? value : string.Empty);
                            return (HttpStatusCode.OK, JsonSerializer.Serialize(new Dictionary<string, object> { ["Brand"] = brand }));
                        }

                    // A pulse on an I/O port (action=port:/time\): a call that changes nothing a client reads back.
                    case "/telvonex-cgi/io/port.cgi":
                        if (device.Credentials == null)
                        {
                            return (HttpStatusCode.Unauthorized, string.Empty);
                        }

                        Authorized(device).Record("port.cgi " + Uri.UnescapeDataString(target.Query.TrimStart('?')));
                        return (HttpStatusCode.OK, "OK");

                    default:
                        return (HttpStatusCode.NotFound, string.Empty);
                }
            }
            catch (InvalidCredentialsException)
            {
                return (HttpStatusCode.Unauthorized, string.Empty);
            }
            catch (VapixException e)
            {
                return (HttpStatusCode.ServiceUnavailable, e.Message);
            }
        }

        /// <summary>The user and password of a Basic authorization header, or none.</summary>
        private static NetworkCredential Credentials(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(':', 2);
            return new NetworkCredential(pair[0], pair.Length > 1 ? pair[1] : string.Empty);
        }
    }
}
