// Stand-in for the cloud relay process (p2pproxy) that the program starts with -credentials and
// -port: an HTTP server on 127.0.0.1 at that port that requires the credentials as Basic
// authentication and keeps the access token, the configuration and the device configurations it is
// sent in memory. A long poll is answered once the configuration or the devices change (the
// program answers one by refreshing the access token, so a new token answers none). It reaches no
// exchange server: each device is given a port of its own on 127.0.0.1 whose HTTP requests are
// answered with the serial number of the device carried there, by which the device stand-in
// (stubs/Telvonex.Vapix DeviceHost) takes the requests as the device's own.
namespace P2PProxy
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;

    internal static class Program
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, (JsonObject Configuration, TcpListener Port)> Devices = new Dictionary<string, (JsonObject, TcpListener)>();
        private static TaskCompletionSource changed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        private static string accessToken;
        private static JsonObject configuration;

        public static async Task<int> Main(string[] args)
        {
            var credentials = Argument(args, "-credentials");
            if (credentials == null || !int.TryParse(Argument(args, "-port"), out var port))
            {
                Console.Error.WriteLine("usage: p2pproxy -credentials USER:PASSWORD -port PORT");
                return 1;
            }

            var authorization = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                if (context.Request.Headers.Authorization != authorization)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }

                await next();
            });
            Map(app, authorization);

            try
            {
                await app.StartAsync();
            }
            catch (IOException e)
            {
                Console.Error.WriteLine($"Cannot listen on 127.0.0.1:{port}: {e.Message}");
                return 2;
            }

            Console.WriteLine($"Listening on 127.0.0.1:{port}");
            await app.WaitForShutdownAsync();
            return 0;
        }

        private static void Map(WebApplication app, string authorization)
        {
            app.MapPost("/api/token", async (HttpRequest request) =>
            {
                var token = (await ReadAsync(request))?["token"]?.GetValue<string>();
                if (string.IsNullOrEmpty(token))
                {
                    return Results.BadRequest();
                }

                lock (Gate)
                {
                    accessToken = token;
                }

                return Results.Ok();
            });

            app.MapPost("/api/config", async (HttpRequest request) =>
            {
                var sent = await ReadAsync(request);
                if (sent?["p2pServerAddr"] == null || sent["vapixServerAddr"] == null)
                {
                    return Results.BadRequest();
                }

                lock (Gate)
                {
                    configuration = sent;
                    Changed();
                }

                return Results.Ok();
            });

            app.MapGet("/api/device", () =>
            {
                lock (Gate)
                {
                    var devices = new JsonArray(Devices.Values.Select(d => d.Configuration.DeepClone()).ToArray());
                    return Results.Text(new JsonObject { ["devices"] = devices }.ToJsonString(), "application/json");
                }
            });

            app.MapPost("/api/device", async (HttpRequest request) =>
            {
                var sent = await ReadAsync(request);
                var serial = sent?["serialID"]?.GetValue<string>();
                if (serial == null)
                {
                    return Results.BadRequest();
                }

                var turn = sent["comMode"]?.GetValue<string>() == "turn";
                lock (Gate)
                {
                    var listener = Devices.TryGetValue(serial, out var known) ? known.Port : null;
                    if (listener == null)
                    {
                        listener = new TcpListener(IPAddress.Loopback, 0);
                        listener.Start();
                        _ = CarryAsync(listener, serial, authorization);
                    }

                    Devices[serial] = (new JsonObject
                    {
                        ["serialID"] = serial,
                        ["deviceID"] = sent["deviceID"]?.DeepClone(),
                        ["folderID"] = sent["folderID"]?.DeepClone(),
                        ["port"] = ((IPEndPoint)listener.LocalEndpoint).Port,
                        ["status"] = turn ? "turn" : "p2p",
                        ["holepunchError"] = "",
                        ["holepunchSuccessCounter"] = 0,
                        ["holepunchErrorCounter"] = 0,
                        ["p2pError"] = "",
                        ["p2pErrorsCounter"] = 0,
                        ["enforcedTurn"] = turn,
                        ["protocol"] = null,
                    }, listener);
                    Changed();
                }

                return Results.Ok();
            });

            app.MapDelete("/api/device", async (HttpRequest request) =>
            {
                var serial = (await ReadAsync(request))?["serialID"]?.GetValue<string>();
                lock (Gate)
                {
                    if (serial == null || !Devices.Remove(serial, out var removed))
                    {
                        return Results.NotFound();
                    }

                    removed.Port.Stop();
                    Changed();
                }

                return Results.Ok();
            });

            app.MapGet("/api/longpoll", async (HttpContext context) =>
            {
                Task change;
                lock (Gate)
                {
                    change = changed.Task;
                }

                await change.WaitAsync(context.RequestAborted);
                return Results.Ok();
            });
        }

        /// <summary>
        /// The device's port: each HTTP request on it with the relay's credentials is answered with the
        /// serial number of the device carried there (the stand-ins' device, in the program's process,
        /// answers the requests themselves); any other with 401.
        /// </summary>
        private static async Task CarryAsync(TcpListener listener, string serial, string authorization)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                _ = Task.Run(async () =>
                {
                    using (client)
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var authorized = false;
                        for (var line = await reader.ReadLineAsync(); !string.IsNullOrEmpty(line); line = await reader.ReadLineAsync())
                        {
                            authorized |= line.Equals("Authorization: " + authorization, StringComparison.OrdinalIgnoreCase);
                        }

                        var body = Encoding.UTF8.GetBytes(authorized ? new JsonObject { ["serialID"] = serial }.ToJsonString() : string.Empty);
                        var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(authorized ? "200 OK" : "401 Unauthorized")}\r\nContent-Type: application/json\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                        await stream.WriteAsync(head);
                        await stream.WriteAsync(body);
                    }
                });
            }
        }

        /// <summary>Answers the long polls waiting now; later ones wait for the next change.</summary>
        private static void Changed()
        {
            changed.TrySetResult();
            changed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private static async Task<JsonObject> ReadAsync(HttpRequest request)
        {
            return (await JsonNode.ParseAsync(request.Body))?.AsObject();
        }

        private static string Argument(string[] args, string name)
        {
            var index = Array.IndexOf(args, name);
            return index >= 0 && index + 1 < args.Length ? args[index + 1] : null;
        }
    }
}
