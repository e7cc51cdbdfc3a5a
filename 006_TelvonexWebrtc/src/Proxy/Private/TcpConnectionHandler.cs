/*
 * Serves one client TCP connection for a proxy. It checks HTTP Basic credentials in the first
 * request's preamble, then connects to the target over a WebRTC tunnel and copies bytes both ways
 * until either side ends. Bytes read during the credential check are kept and replayed into the
 * tunnel first, so the client's request reaches the target intact. An InvalidCredentialException
 * or WebrtcException becomes a hand-built 401 or 502 response. After that response, the client's
 * remaining input is drained for up to 30 seconds.
 */
using Telvonex.Webrtc.Private;
using Telvonex.Webrtc.Private.HttpUtility;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Telvonex.Webrtc.Proxy.Private
{
    internal class TcpConnectionHandler : ITcpConnectionHandler
    {
        private readonly ILogger<TcpConnectionHandler> logger;

        public TcpConnectionHandler(ILogger<TcpConnectionHandler> logger)
        {
            this.logger = logger;
        }


        /// <summary>
        /// Runs the whole session on the thread pool. The using declarations dispose both the
        /// stream and the client when the session ends, whichever path it takes.
        /// </summary>
        public Task HandleConnectionAsync(TcpClient tcpClient, StartProxyParameters parameters, IWebrtcSignalingService webrtcSignalingService, CancellationToken ct)
            => Task.Run(async () =>
            {
                using TcpClient dummy = tcpClient;
                using NetworkStream clientStream = tcpClient.GetStream();
                try
                {
                    await HandleConnectionAsync(clientStream, parameters, webrtcSignalingService, ct);
                }
                catch (OperationCanceledException)
                {
                    logger.LogInformation($"{parameters.Target}: Connection cancelled.");
                }
                catch (InvalidCredentialException e)
                {
                    // The 401 response carries a WWW-Authenticate header so the client can retry
                    // with credentials. Draining the rest of the request afterwards means the
                    // socket is not closed while the client's unread data is still pending.
                    await WriteErrorResponseAsync(clientStream, HttpStatusCode.Unauthorized, e.Message, ct);
                    await TryFlushRequestAsync(clientStream, ct);
                }
                catch (WebrtcException e)
                {
                    string message = $"Error connecting to target: {e.Message}";
                    await WriteErrorResponseAsync(clientStream, HttpStatusCode.BadGateway, message, ct);
                    await TryFlushRequestAsync(clientStream, ct);
                }
                catch (Exception e)
                {
                    // Unexpected errors are only logged. The client gets no HTTP response, only
                    // the closed connection.
                    logger.LogCritical($"Unknown error occurred in webrtc proxy. {e}.");
                }
            }, ct);

        /// <summary>
        /// Builds a minimal response by hand. With the message "Authorization missing",
        /// Content-Length is 21, because ASCII encodes one byte per character.
        /// </summary>
        private static async Task WriteErrorResponseAsync(NetworkStream clientStream, HttpStatusCode statusCode, string message, CancellationToken ct)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine($"HTTP/1.1 {(int)statusCode} {statusCode.ToDescription()}");
            builder.AppendLine($"Connection: close");
            builder.AppendLine($"Content-Length: {message.Length}");
            if (statusCode == HttpStatusCode.Unauthorized)
            {
                builder.AppendLine("WWW-Authenticate: Basic realm=webrtc");
            }
            builder.AppendLine();
            builder.AppendLine(message);

            byte[] unauthorizedResponse = Encoding.ASCII.GetBytes(builder.ToString());
            await clientStream.WriteAsync(unauthorizedResponse, 0, unauthorizedResponse.Length, ct);
        }

        private async Task HandleConnectionAsync(NetworkStream clientStream, StartProxyParameters parameters, IWebrtcSignalingService webrtcSignalingService, CancellationToken ct)
        {
            Target target = parameters.Target;
            
            logger.LogInformation($"{target}: Handling incoming client connection...");

            // Holds every byte read while locating the preamble. This can include body bytes that
            // arrived in the same reads.
            List<byte> preloadedData;
            try
            {
                preloadedData = await VerifyAccessTokenAsync(clientStream, parameters, ct);
            }
            catch (System.IO.IOException e)
            {
                logger.LogDebug($"Client disconnected while reading preamble. {e}.");
                return;
            }

            using IHttpTunnel httpTunnel = await ConnectToPeerAsync(parameters, webrtcSignalingService, ct);
            logger.LogInformation($"{target}:{httpTunnel.Label}: Opening tunnel...");
            // The returned token is later checked to tell whether the target side ended the
            // session.
            CancellationToken tunnelCt = await httpTunnel.OpenAsync(ct);
            logger.LogDebug($"{target}:{httpTunnel.Label}: Tunnel opened.");

            logger.LogInformation($"{target}:{httpTunnel.Label}: Forwarding requests through tunnel...");

            using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(tunnelCt, ct);
            Task forwardRequestTask = ForwardRequestAsync(clientStream, httpTunnel, preloadedData.ToArray(), linkedCts.Token);
            Task forwardResponseTask = ForwardResponseAsync(clientStream, httpTunnel.DataAvailable, linkedCts.Token);
            // Whichever pump finishes first marks the end of the session.
            await Task.WhenAny(forwardRequestTask, forwardResponseTask);

            Task closeTunnel = Task.CompletedTask;
            if (tunnelCt.IsCancellationRequested)
            {
                logger.LogInformation($"{target}:{httpTunnel.Label}: Tunnel closed on target side.");
            }
            else
            {
                logger.LogInformation($"{target}:{httpTunnel.Label}: Client connection closed. Closing tunnel.");
                // The tunnel is closed explicitly only when the client side ended. If the target
                // already closed it, this is skipped.
                closeTunnel = httpTunnel.CloseAsync(ct);
            }

            // Waits for both pumps and the close to finish before the using declaration disposes
            // the tunnel.
            await Task.WhenAll(forwardRequestTask, forwardResponseTask, closeTunnel);
            logger.LogInformation($"{target}:{httpTunnel.Label}: Successfully handled client connection.");
        }

        /// <summary>
        /// Makes at most two connection attempts, with one token refresh between them.
        /// </summary>
        private async Task<IHttpTunnel> ConnectToPeerAsync(StartProxyParameters parameters, IWebrtcSignalingService webrtcSignalingService, CancellationToken ct)
        {
            string accessToken;
            try
            {
                accessToken = parameters.AccessTokenProvider();
                return await webrtcSignalingService.ConnectToPeerAsync(
                    parameters.Target,
                    parameters.SignalServerAddress,
                    accessToken,
                    ct);
            }
            catch (InvalidAccessTokenException e)
            {
                // After the refresh, control falls through to the second attempt with the freshly
                // provided token.
                logger.LogInformation($"Refreshing access token. {e.Message}");
                await parameters.RefreshAccessToken();
            }

            try
            {
                accessToken = parameters.AccessTokenProvider();
                return await webrtcSignalingService.ConnectToPeerAsync(
                    parameters.Target,
                    parameters.SignalServerAddress,
                    accessToken,
                    ct);
            }
            catch (InvalidAccessTokenException e)
            {
                logger.LogWarning($"Invalid access token after refresh. {e.Message}.");
                // A second rejection becomes a WebrtcException, which the outer handler turns into
                // a 502 response.
                throw new WebrtcException("Invalid access token, unable to connect to target.");
            }
        }

        /// <summary>
        /// Reads in 1024-byte chunks until the parser finds the end of the preamble. For example, a
        /// 1500-byte preamble takes two reads, and up to 548 extra bytes of body may be buffered
        /// with it.
        /// </summary>
        private async Task<List<byte>> VerifyAccessTokenAsync(NetworkStream clientStream, StartProxyParameters parameters, CancellationToken ct)
        {
            List<byte> preloadedData = new List<byte>();
            byte[] buffer = new byte[1024];
            int preambleLength;
            do
            {
                int receivedBytes = await clientStream.ReadAsync(buffer, 0, buffer.Length, ct);
                preloadedData.AddRange(buffer.Take(receivedBytes).ToArray());
                if (receivedBytes == 0)
                {
                    logger.LogInformation($"Read zero bytes from client connection, closing connection.");
                    // A zero-byte read means the client closed the connection. Throwing
                    // OperationCanceledException makes the outer handler log a cancellation and
                    // write no response.
                    throw new OperationCanceledException();
                }
            } while (!HttpParser.TryGetPreambleLength(preloadedData, out preambleLength));

            // Only the preamble bytes are decoded as ASCII and parsed for headers. Body bytes stay
            // in the buffer.
            if (!HttpParser.TryReadRequestHeaders(Encoding.ASCII.GetString(preloadedData.Take(preambleLength).ToArray()),
                out WebHeaderCollection requestHeaders))
            {
                throw new WebrtcException("Unable to read initial request headers");
            }

            // A missing or malformed Authorization header yields 401. A well-formed header with a
            // non-Basic scheme instead yields 502 through WebrtcException.
            if (!AuthenticationHeaderValue.TryParse(requestHeaders[HttpRequestHeader.Authorization], out AuthenticationHeaderValue authorization))
            {
                throw new InvalidCredentialException("Authorization missing");
            }

            if (authorization.Scheme != "Basic")
            {
                throw new WebrtcException($"Authorization schema {authorization.Scheme} not supported. Only basic is supported.");
            }

            // Compares the encoded Base64 parameter to the configured string exactly, without
            // decoding it.
            if (authorization.Parameter != parameters.Base64Credentials)
            {
                throw new InvalidCredentialException($"Unauthorized, client credentials incorrect.");
            }

            // Returns the full buffer, preamble included, so the tunnel receives the request from
            // its first byte.
            return preloadedData;
        }

        private async Task ForwardRequestAsync(System.IO.Stream request, IHttpTunnel httpTunnel, byte[] preloadedRequest, CancellationToken ct)
        {
            try
            {
                // Replaying the buffered bytes before new reads keeps the request stream in its
                // original order.
                httpTunnel.Write(preloadedRequest);
                byte[] buffer = new byte[1024];
                int receivedBytes;
                // A zero-byte read is end of stream from the client, which ends this pump
                // normally.
                while ((receivedBytes = await request.ReadAsync(buffer, 0, buffer.Length, ct)) > 0)
                {
                    httpTunnel.Write(buffer.Take(receivedBytes).ToArray());
                }
            }
            catch (System.IO.IOException)
            {
                logger.LogDebug($"Client disconnected while forwarding request.");
            }
            catch (OperationCanceledException)
            {
                // Uses the linked token to tell a requested cancellation apart from another
                // OperationCanceledException, which is logged as a timeout.
                logger.LogDebug(ct.IsCancellationRequested ? "Cancelled forwarding request." : $"Timeout reading client stream");
            }
        }

        private async Task ForwardResponseAsync(NetworkStream response, ISourceBlock<byte[]> source, CancellationToken ct)
        {
            try
            {
                // OutputAvailableAsync returns false once the source block completes and is empty,
                // which ends the loop without an exception.
                while (await source.OutputAvailableAsync(ct))
                {
                    byte[] buffer = await source.ReceiveAsync(ct);
                    await response.WriteAsync(buffer, 0, buffer.Length, ct);
                }
            }
            catch (System.IO.IOException)
            {
                logger.LogDebug($"Client disconnected while forwarding response.");
            }
            catch (OperationCanceledException)
            {
                logger.LogDebug($"Cancelled forward response.");
            }
        }

        private async Task TryFlushRequestAsync(System.IO.Stream request, CancellationToken ct)
        {
            try
            {
                using CancellationTokenSource finishCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                // The 30-second cap bounds how long a client that keeps sending can hold the
                // connection open after an error response.
                finishCts.CancelAfter(TimeSpan.FromSeconds(30));
                byte[] buffer = new byte[1024];
                // Received bytes are discarded. The loop only consumes input until end of stream,
                // cancellation or timeout.
                while (await request.ReadAsync(buffer, 0, buffer.Length, finishCts.Token) > 0) { }
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation($"Cancelled flushing request.");
            }
            catch (System.IO.IOException)
            {
                logger.LogInformation($"Unable to flush request, stream closed.");
            }
        }
    }
}
