// Stand-in for a camera's end of a remote-access session: a peer that offers the connection and,
// on each data channel the client opens, runs the tunnel protocol (createTunnel, closeTunnel)
// and carries the tunnel's bytes to and from the camera's web server over TCP.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.MixedReality.WebRTC;

namespace SignalingService
{
    /// <summary>
    /// The constructor wires the peer's events to the signal callback, waits for initialization and
    /// sends the offer at once. HandleSignaling then applies the client's answer and ICE
    /// candidates. Each data channel the client opens gets its own Tunnel, which holds at most one
    /// TCP connection. The Tunnel writes binary messages into that connection and answers text
    /// requests. ForwardResponsesAsync pumps the server's bytes back to the client and, when the
    /// server hangs up, sends its own closeTunnel request. Replies the client sends back are
    /// ignored, because only messages of type request are handled.
    /// </summary>
    internal sealed class RemoteCamera : IDisposable
    {
        private readonly PeerConnection peerConnection = new PeerConnection();
        private readonly IPEndPoint webServer;
        private readonly Action<string, JsonObject> signal;

        public RemoteCamera(IPEndPoint webServer, Action<string, JsonObject> signal)
        {
            this.webServer = webServer;
            this.signal = signal;
            this.peerConnection.LocalSdpReadytoSend += sdp => signal("setSdpOffer", new JsonObject { ["sdp"] = sdp.Content, ["type"] = "offer" });
            this.peerConnection.IceCandidateReadytoSend += c => signal("addIceCandidate", new JsonObject { ["candidate"] = c.Content, ["sdpMLineIndex"] = c.SdpMlineIndex, ["sdpMid"] = c.SdpMid });
            this.peerConnection.DataChannelAdded += channel => _ = new Tunnel(channel, webServer);
            this.peerConnection.InitializeAsync().Wait();
            this.peerConnection.CreateOffer();
        }

        public void HandleSignaling(string method, JsonObject parameters)
        {
            if (method == "setSdpAnswer")
            {
                this.peerConnection.SetRemoteDescriptionAsync(new SdpMessage { Type = SdpMessageType.Answer, Content = (string)parameters["sdp"] }).Wait();
            }
            else if (method == "addIceCandidate")
            {
                this.peerConnection.AddIceCandidate(new IceCandidate { Content = (string)parameters["candidate"], SdpMlineIndex = (int)parameters["sdpMLineIndex"], SdpMid = (string)parameters["sdpMid"] });
            }
        }

        public void Dispose() => this.peerConnection.Dispose();

        /// <summary>
        /// One data channel's tunnel to the web server; at most one TCP connection at a time.
        /// </summary>
        private sealed class Tunnel
        {
            private readonly DataChannel channel;
            private readonly IPEndPoint webServer;
            private TcpClient connection;

            public Tunnel(DataChannel channel, IPEndPoint webServer)
            {
                this.channel = channel;
                this.webServer = webServer;
                channel.MessageReceivedEx += this.OnMessage;
                channel.StateChanged += () =>
                {
                    if (channel.State == DataChannel.ChannelState.Closed)
                    {
                        this.connection?.Dispose();
                    }
                };
            }

            private void OnMessage(DataChannel.MessageKind kind, byte[] data)
            {
                if (kind == DataChannel.MessageKind.Binary)
                {
                    this.connection?.GetStream().Write(data);
                    return;
                }

                JsonObject message = JsonNode.Parse(data).AsObject();
                string method = (string)message["method"];
                string context = (string)message["context"];
                if ((string)message["type"] != "request")
                {
                    return;
                }

                if (method == "createTunnel" && this.connection != null)
                {
                    this.Reply(method, context, null, "tunnel already created");
                }
                else if (method == "createTunnel")
                {
                    var client = new TcpClient();
                    try
                    {
                        client.Connect(this.webServer);
                    }
                    catch (SocketException e)
                    {
                        client.Dispose();
                        this.Reply(method, context, null, e.Message);
                        return;
                    }

                    this.connection = client;
                    this.Reply(method, context, new JsonObject(), null);
                    _ = this.ForwardResponsesAsync(client);
                }
                else if (method == "closeTunnel")
                {
                    TcpClient client = this.connection;
                    this.connection = null;
                    client?.Dispose();
                    this.Reply(method, context, new JsonObject { ["closeChannel"] = false }, null);
                }
            }

            /// <summary>
            /// Sends what the web server answers; when it closes the connection, asks the client to
            /// close the tunnel.
            /// </summary>
            private async Task ForwardResponsesAsync(TcpClient client)
            {
                var buffer = new byte[16384];
                try
                {
                    int count;
                    while ((count = await client.GetStream().ReadAsync(buffer)) > 0)
                    {
                        this.channel.SendMessage(buffer.AsSpan(0, count).ToArray());
                    }
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException || e is System.IO.IOException || e is DataChannelNotOpenException)
                {
                    return;
                }

                if (this.connection == client)
                {
                    this.connection = null;
                    client.Dispose();
                    this.Send(new JsonObject { ["method"] = "closeTunnel", ["apiVersion"] = "1.0", ["type"] = "request", ["context"] = Guid.NewGuid().ToString(), ["params"] = new JsonObject { ["closeChannel"] = false } });
                }
            }

            private void Reply(string method, string context, JsonObject data, string error)
            {
                var reply = new JsonObject { ["method"] = method, ["apiVersion"] = "1.0", ["type"] = "response", ["context"] = context, ["data"] = data };
                if (error != null)
                {
                    reply["error"] = new JsonObject { ["code"] = 500, ["message"] = "Tunnel error", ["details"] = new JsonObject { ["why"] = error } };
                }

                this.Send(reply);
            }

            private void Send(JsonObject message)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(message.ToJsonString());
                GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                try
                {
                    this.channel.SendMessageEx(DataChannel.MessageKind.Text, pinned.AddrOfPinnedObject(), (ulong)bytes.Length);
                }
                catch (DataChannelNotOpenException)
                {
                }
                finally
                {
                    pinned.Free();
                }
            }
        }
    }
}
