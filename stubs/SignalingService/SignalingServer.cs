// Stand-in for the cloud's WebRTC signaling service: a WebSocket server on 127.0.0.1 that accepts
// clients holding a known access token, answers hello, sets up sessions to the cameras it knows
// and relays session descriptions and candidates between a client and the camera's peer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace SignalingService
{
    /// <summary>
    /// Each accepted TCP connection is upgraded to a WebSocket by hand. The preamble is read one
    /// byte at a time and the token is taken from the authorization query. Another path, a missing
    /// key or an unknown token gets a 401 reply. JSON messages from an accepted client go to
    /// Handle. An initSession message creates a RemoteCamera whose signals flow back through the
    /// client's ordered Send, and signaling messages reach that camera by their sessionId. Sessions
    /// belong to one WebSocket and are disposed when it ends. DisposeAsync stops the accept loop
    /// and waits for every client to finish.
    /// </summary>
    public sealed class SignalingServer : IAsyncDisposable
    {
        private readonly TcpListener listener;
        private readonly CancellationTokenSource stopCts = new CancellationTokenSource();
        private readonly ConcurrentDictionary<string, IPEndPoint> cameras = new ConcurrentDictionary<string, IPEndPoint>();
        private readonly ConcurrentDictionary<string, bool> accessTokens = new ConcurrentDictionary<string, bool>();
        private readonly Task acceptLoop;

        /// <summary>
        /// Listens on 127.0.0.1 at the port given, else at a free one.
        /// </summary>
        public SignalingServer(int port = 0)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            this.acceptLoop = this.AcceptAsync();
        }

        /// <summary>
        /// The address clients connect to, without the path.
        /// </summary>
        public string Address => $"ws://127.0.0.1:{((IPEndPoint)this.listener.LocalEndpoint).Port}";

        public void AddAccessToken(string accessToken) => this.accessTokens[accessToken] = true;

        /// <summary>
        /// Whether an access token not added is accepted: none is, but where the start on its own
        /// asks the cloud service stand-in that gave it (Program.cs).
        /// </summary>
        public Func<string, bool> AcceptsOtherToken { get; set; } = _ => false;

        /// <summary>
        /// Makes a camera reachable; its tunnels lead to the given web server.
        /// </summary>
        public void AddCamera(string targetId, IPEndPoint webServer) => this.cameras[targetId] = webServer;

        public async ValueTask DisposeAsync()
        {
            this.stopCts.Cancel();
            this.listener.Stop();
            await this.acceptLoop;
            this.stopCts.Dispose();
        }

        private async Task AcceptAsync()
        {
            var clients = new List<Task>();
            try
            {
                while (true)
                {
                    TcpClient client = await this.listener.AcceptTcpClientAsync(this.stopCts.Token);
                    clients.Add(this.ServeAsync(client));
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is SocketException || e is ObjectDisposedException)
            {
            }

            await Task.WhenAll(clients);
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string[] lines = (await ReadPreambleAsync(stream, this.stopCts.Token)).Split("\r\n");
                string target = lines[0].Split(' ').ElementAtOrDefault(1) ?? string.Empty;
                string query = target.Contains("?authorization=") ? target.Substring(target.IndexOf("?authorization=") + 15) : string.Empty;
                string accessToken = Uri.UnescapeDataString(query).Replace("Bearer ", string.Empty);
                string key = lines.Where(l => l.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)).Select(l => l.Substring(18).Trim()).FirstOrDefault();
                if (!target.StartsWith("/client?") || key == null || !this.Accepts(accessToken))
                {
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 401 Unauthorized\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                    return;
                }

                string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n"));
                using WebSocket webSocket = WebSocket.CreateFromStream(stream, true, null, TimeSpan.Zero);
                await this.ServeClientAsync(webSocket);
            }
        }

        private async Task ServeClientAsync(WebSocket webSocket)
        {
            // Messages leave one after another, in the order they were handed over.
            var sendSync = new object();
            Task sending = Task.CompletedTask;
            var sessions = new ConcurrentDictionary<string, RemoteCamera>();
            void Send(JsonObject message)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(message.ToJsonString());
                lock (sendSync)
                {
                    sending = sending.ContinueWith(_ => webSocket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None), TaskScheduler.Default).Unwrap();
                }
            }

            try
            {
                var buffer = new byte[4096];
                var text = new StringBuilder();
                while (true)
                {
                    WebSocketReceiveResult result = await webSocket.ReceiveAsync(buffer, this.stopCts.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        break;
                    }

                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (result.EndOfMessage)
                    {
                        this.Handle(JsonNode.Parse(text.ToString()).AsObject(), sessions, Send);
                        text.Clear();
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is WebSocketException)
            {
            }
            finally
            {
                foreach (RemoteCamera camera in sessions.Values)
                {
                    camera.Dispose();
                }
            }
        }

        private void Handle(JsonObject message, ConcurrentDictionary<string, RemoteCamera> sessions, Action<JsonObject> send)
        {
            string type = (string)message["type"];
            string targetId = (string)message["targetId"];
            string sessionId = (string)message["data"]?["sessionId"];
            if (type == "hello")
            {
                send(new JsonObject { ["type"] = "hello", ["id"] = Guid.NewGuid().ToString(), ["correlationId"] = (string)message["correlationId"] });
            }
            else if ((type == "initSession" || type == "signaling") && !this.Accepts((string)message["accessToken"] ?? string.Empty))
            {
                send(Error("UNAUTHORIZED", "The access token is not valid.", targetId));
            }
            else if (type == "initSession" && !this.cameras.TryGetValue(targetId ?? string.Empty, out _))
            {
                send(Error("DISCONNECTED", $"Target {targetId} is not connected.", targetId));
            }
            else if (type == "initSession")
            {
                send(new JsonObject
                {
                    ["type"] = "initSession",
                    ["targetId"] = targetId,
                    ["orgId"] = (string)message["orgId"],
                    ["stunServers"] = new JsonArray(),
                    ["turnServers"] = new JsonArray(),
                    ["data"] = new JsonObject { ["sessionId"] = sessionId, ["sessionRequest"] = message["data"]["params"].DeepClone() },
                });

                // The camera's peer offers the connection as soon as the session exists.
                Action<string, JsonObject> signal = (method, parameters) => send(new JsonObject
                {
                    ["type"] = "signaling",
                    ["targetId"] = targetId,
                    ["data"] = new JsonObject { ["apiVersion"] = "1.0", ["type"] = "request", ["sessionId"] = sessionId, ["method"] = method, ["params"] = parameters },
                });
                sessions[sessionId] = new RemoteCamera(this.cameras[targetId], signal);
            }
            else if (type == "signaling" && sessions.TryGetValue(sessionId ?? string.Empty, out RemoteCamera camera))
            {
                // A signaling message whose sessionId belongs to no session of this WebSocket is
                // dropped without any reply.
                camera.HandleSignaling((string)message["data"]["method"], message["data"]["params"].AsObject());
            }
        }

        private bool Accepts(string accessToken) => this.accessTokens.ContainsKey(accessToken) || this.AcceptsOtherToken(accessToken);

        private static JsonObject Error(string code, string reason, string targetId)
            => new JsonObject { ["type"] = "error", ["code"] = code, ["reason"] = reason, ["targetId"] = targetId };

        private static async Task<string> ReadPreambleAsync(NetworkStream stream, CancellationToken ct)
        {
            var preamble = new StringBuilder();
            var one = new byte[1];
            while (!preamble.ToString().EndsWith("\r\n\r\n") && await stream.ReadAsync(one, ct) == 1)
            {
                preamble.Append((char)one[0]);
            }

            return preamble.ToString();
        }
    }
}
