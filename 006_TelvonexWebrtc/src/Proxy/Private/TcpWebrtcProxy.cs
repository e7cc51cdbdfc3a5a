/*
 * Exposes a WebRTC connection as a local TCP proxy. A listener on the loopback address at the
 * given port accepts clients until the token is cancelled and hands each one to the connection
 * handler, and all clients share one signaling service. In-flight connection tasks are kept in a
 * lock-guarded list. The accept loop waits for all of them before the signaling service is
 * disposed, so no handler outlives the service it uses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Webrtc.Private;
using Microsoft.Extensions.Logging;

namespace Telvonex.Webrtc.Proxy.Private
{
    internal class TcpWebrtcProxy : ITcpWebrtcWebProxy
    {
        private readonly ILogger<TcpWebrtcProxy> logger;
        private readonly Func<IWebrtcSignalingService> signalingServiceProvider;
        private readonly ITcpConnectionHandler tcpConnectionHandler;

        private readonly object connectionSync = new object();

        public TcpWebrtcProxy(
            ILogger<TcpWebrtcProxy> logger,
            Func<IWebrtcSignalingService> signalingServiceProvider,
            ITcpConnectionHandler tcpConnectionHandler)
        {
            this.logger = logger;
            this.signalingServiceProvider = signalingServiceProvider;
            this.tcpConnectionHandler = tcpConnectionHandler;
        }

        public async Task StartProxyAsync(int port, StartProxyParameters parameters, CancellationToken ct)
        {
            logger.LogInformation($"Starting proxy on {port}...");

            var tcpListener = new TcpListener(IPAddress.Loopback, port);
            tcpListener.Start();
            // Stopping the listener on cancellation is what breaks a pending AcceptTcpClientAsync,
            // which is not given ct.
            ct.Register(() => tcpListener.Stop());

            logger.LogDebug($"Started proxy on {port}.");

            // NOTE: Must be created once per TcpListener
            IWebrtcSignalingService webrtcSignalingService = signalingServiceProvider();
            try
            {
                await AcceptAndHandleConnectionsAsync(tcpListener, parameters, webrtcSignalingService, ct);
            }
            finally
            {
                // Disposed only after the accept loop has awaited every tracked connection task.
                if (webrtcSignalingService != null)
                    await webrtcSignalingService.DisposeAsync();
            }
        }

        private async Task AcceptAndHandleConnectionsAsync(
            TcpListener tcpListener,
            StartProxyParameters parameters,
            IWebrtcSignalingService webrtcSignalingService,
            CancellationToken ct)
        {
            logger.LogInformation("Accepting clients...");

            List<Task> connections = new List<Task>();
            try
            {
                try
                {
                    while (!ct.IsCancellationRequested)
                    {
                        // Throws once the listener is stopped, and that exception ends the loop.
                        TcpClient tcpClient = await tcpListener.AcceptTcpClientAsync();

                        // The continuation runs however the handler ends and does not observe its
                        // exception. A failing connection therefore neither stops the loop nor
                        // makes the final WhenAll throw.
                        Task connection = tcpConnectionHandler
                            .HandleConnectionAsync(tcpClient, parameters, webrtcSignalingService, ct)
                            .ContinueWith(
                                t => { lock (connectionSync) { connections.Remove(t); } },
                                CancellationToken.None,
                                TaskContinuationOptions.None,
                                TaskScheduler.Default);

                        // Add and the continuation's Remove share connectionSync because removals
                        // run on thread-pool threads while this loop adds.
                        lock (connectionSync)
                        {
                            connections.Add(connection);
                        }
                    }
                }
                catch (Exception)
                {
                    // After cancellation, the exception from stopping the listener is swallowed.
                    // Any other error propagates once the finally block has run.
                    if (!ct.IsCancellationRequested) throw;
                }
            }
            finally
            {
                // Waits for handlers still running; they received the same ct, so cancellation
                // reaches them too.
                await Task.WhenAll(connections);

                logger.LogInformation($"Stopped accepting clients.");
            }
        }
    }
}
