/*
 * Runs a loopback TCP server that returns each request's first line as a plain-text HTTP 200 body.
 * The constructor starts listening and launches the accept loop at once. DisposeAsync cancels and
 * stops the listener, then waits for the loop, which in turn waits for every open connection to
 * finish.
 */
namespace Tests.Webrtc
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The camera's web server behind the remote end of the tunnel, on 127.0.0.1: answers each
    /// request with its request line, keeping the connection open until the other side closes it.
    /// </summary>
    internal sealed class CameraWebServer : IAsyncDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; EndPoint reports it once Start has run.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly CancellationTokenSource stopCts = new CancellationTokenSource();
        private readonly Task acceptLoop;

        public CameraWebServer()
        {
            this.listener.Start();
            this.acceptLoop = this.AcceptAsync();
        }

        public IPEndPoint EndPoint => (IPEndPoint)this.listener.LocalEndpoint;

        public async ValueTask DisposeAsync()
        {
            this.stopCts.Cancel();
            // Stopping the listener breaks a pending accept, which ends the loop through the
            // caught exception.
            this.listener.Stop();
            await this.acceptLoop;
        }

        private async Task AcceptAsync()
        {
            var connections = new List<Task>();
            try
            {
                while (true)
                {
                    connections.Add(this.AnswerAsync(await this.listener.AcceptTcpClientAsync(this.stopCts.Token)));
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is SocketException)
            {
            }

            // Waits for open connections so none outlives disposal. They end when the token is
            // cancelled or the peer closes.
            await Task.WhenAll(connections);
        }

        private async Task AnswerAsync(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var request = new StringBuilder();
                var one = new byte[1];
                try
                {
                    // Reads one byte at a time until ReadAsync returns 0, meaning the peer closed.
                    // Several requests can therefore arrive on one connection.
                    while (await stream.ReadAsync(one, this.stopCts.Token) == 1)
                    {
                        request.Append((char)one[0]);
                        // A blank line ends the headers, and the first line is sent back. For
                        // example, GET /config/network.html HTTP/1.1 is 33 ASCII characters, so
                        // Content-Length is 33. The buffer is then cleared for the next request.
                        if (request.ToString().EndsWith("\r\n\r\n"))
                        {
                            string body = request.ToString().Split("\r\n")[0];
                            await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {body.Length}\r\n\r\n{body}"), this.stopCts.Token);
                            request.Clear();
                        }
                    }
                }
                catch (Exception e) when (e is OperationCanceledException || e is System.IO.IOException)
                {
                }
            }
        }
    }
}
