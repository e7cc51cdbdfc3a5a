/*
 * Keeps one MQTT client subscribed to a topic named after the user, and forwards each received
 * message to a single subject that callers observe. ConnectAsync cancels any earlier token,
 * replaces and rewires the client, then runs a retry loop. Each attempt rebuilds options from a
 * freshly signed URL, connects and subscribes at QoS 1, waiting five seconds between failed
 * attempts until one succeeds or the token is cancelled. The disconnect handler is bound to the
 * token of the connect that registered it and re-enters that same loop; the isReconnecting flag
 * under locker lets only one loop run at a time. DisconnectAsync and Dispose unhook handlers,
 * cancel the token and drop the client, while connection status goes to a publisher and MQTTnet's
 * global log is routed into the app log.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common.Delay;
using NorraRia.Extensions;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using MQTTnet;
using MQTTnet.Diagnostics.Logger;
using MQTTnet.Protocol;
using Log = Telvonex.Core.Logging.Log;

namespace NorraRia.Event.Private
{
    [SingleInstance]
    internal class EventStreamConnector : IEventStreamConnector
    {
        /// <summary>
        /// Pause between failed connect attempts in StartConnectLoopAsync; the wait is given the
        /// loop's token.
        /// </summary>
        private readonly TimeSpan reconnectAttemptWaitDuration = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Guards isReconnecting so that the check-and-set in StartConnectLoopAsync is atomic
        /// between the connect call and disconnect handlers.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Guards swapping, cancelling and disposing cts, separately from locker.
        /// </summary>
        private readonly object ctsLocker = new object();
        /// <summary>
        /// Called once per ConnectAsync to build a fresh client wrapper.
        /// </summary>
        private readonly Func<IMqttClientWrapper> clientProvider;
        /// <summary>
        /// The same subject is returned from every ConnectAsync, so observers keep receiving
        /// messages across reconnects and client replacements.
        /// </summary>
        private readonly Subject<MqttApplicationMessage> subject = new Subject<MqttApplicationMessage>();
        private readonly IMqttUrlService mqttUrlService;
        private readonly IDelayService delayService;
        private readonly IEventStreamConnectionStatusPublisher eventStreamConnectionStatusPublisher;

        private IMqttClientWrapper mqttClientWrapper;
        private string userId;
        /// <summary>
        /// UTC time of the last successful broker connect, read by the disconnect handler to decide
        /// whether to warn.
        /// </summary>
        private DateTime connectedTimestamp;
        private CancellationTokenSource cts;
        /// <summary>
        /// True while a connect loop runs, so a disconnect event cannot start a second loop beside
        /// one already running.
        /// </summary>
        private bool isReconnecting;
        /// <summary>
        /// New for each ConnectAsync, giving each session a distinct client id "{userId}-{guid}"
        /// that stays the same across retries within that session.
        /// </summary>
        private Guid clientIdSuffix;

        public EventStreamConnector(
            Func<IMqttClientWrapper> clientProvider,
            IMqttUrlService mqttUrlService,
            IDelayService delayService,
            IEventStreamConnectionStatusPublisher eventStreamConnectionStatusPublisher)
        {
            this.clientProvider = clientProvider;
            this.mqttUrlService = mqttUrlService;
            this.delayService = delayService;
            this.eventStreamConnectionStatusPublisher = eventStreamConnectionStatusPublisher;
        }

        /// <summary>
        /// Returns the shared subject only after the connect loop ends, which happens after a
        /// successful connect and subscribe or after the token is cancelled by a later ConnectAsync
        /// or DisconnectAsync.
        /// </summary>
        public async Task<IObservable<MqttApplicationMessage>> ConnectAsync(string user)
        {
            using var ctx = Log.CreateDisposableContext();
            Parameter.RequiresNotNullOrWhiteSpace(user);

            Log.Info("Connecting to MQTT stream.");

            Log.Info("Register log messages.");
            // Routes MQTTnet's global log messages through HandleLogMessagePublished until
            // DisconnectAsync or Dispose removes the handler.
            MqttNetGlobalLogger.LogMessagePublished += HandleLogMessagePublished;

            userId = user;

            CancellationToken ct;
            // Cancelling the previous source ends that session's retry loop; ct is captured under
            // the lock so this session's loop and disconnect handler share one token.
            lock (ctsLocker)
            {
                cts?.Cancel();
                cts?.Dispose();

                cts = new CancellationTokenSource();
                ct = cts.Token;
            }

            lock (locker)
            {
                // The loop of the cancelled token does not clear the flag, so reset it here.
                isReconnecting = false;
            }

            clientIdSuffix = Guid.NewGuid();

            // A client left from an earlier connect is released before a new one replaces it.
            if (mqttClientWrapper != null)
            {
                // Handlers are detached first, so the disconnect below reaches no
                // HandleDisconnectedEventAsync and starts no reconnect loop for the old client.
                mqttClientWrapper.UseConnectedHandler(null);
                mqttClientWrapper.UseDisconnectedHandler(null);
                mqttClientWrapper.UseApplicationMessageReceivedHandler(null);
                await InternalDisconnectAsync();
                mqttClientWrapper.Dispose();
            }

            mqttClientWrapper = clientProvider();

            Log.Info("Register handlers.");
            mqttClientWrapper.UseConnectedHandler(HandleConnectedEventAsync);
            // The lambda binds this session's token, so disconnects restart the loop only until
            // this session is cancelled.
            mqttClientWrapper.UseDisconnectedHandler(e => HandleDisconnectedEventAsync(ct, e));
            mqttClientWrapper.UseApplicationMessageReceivedHandler(HandleMessageReceivedEvent);

            // Returns only once connect and subscribe succeed or ct is cancelled; exceptions
            // accepted by the IsNotFatal filter are logged and retried rather than thrown.
            await StartConnectLoopAsync(ct);

            return subject;
        }

        /// <summary>
        /// Handlers are removed before the client disconnects so the disconnect event restarts
        /// nothing, and the token is cancelled so a running loop stops retrying.
        /// </summary>
        public async Task DisconnectAsync()
        {
            Log.Info("Disconnecting gracefully.");

            Log.Info("Unregister handlers.");
            mqttClientWrapper?.UseConnectedHandler(null);
            mqttClientWrapper?.UseDisconnectedHandler(null);
            mqttClientWrapper?.UseApplicationMessageReceivedHandler(null);

            lock (ctsLocker)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }

            await InternalDisconnectAsync();

            // Disposal comes after the disconnect, so the client is closed while still usable.
            mqttClientWrapper?.Dispose();
            mqttClientWrapper = null;

            Log.Info("Unregister log messages.");
            MqttNetGlobalLogger.LogMessagePublished -= HandleLogMessagePublished;

            // A loop ended by cancellation leaves the flag set, so it is cleared here.
            lock (locker)
            {
                isReconnecting = false;
            }
        }

        /// <summary>
        /// Unlike DisconnectAsync, disposes the client without calling disconnect and also disposes
        /// the subject, after which the subject can no longer deliver messages.
        /// </summary>
        public void Dispose()
        {
            subject?.Dispose();

            Log.Info("Unregister handlers.");
            mqttClientWrapper?.UseConnectedHandler(null);
            mqttClientWrapper?.UseDisconnectedHandler(null);
            mqttClientWrapper?.UseApplicationMessageReceivedHandler(null);

            mqttClientWrapper?.Dispose();
            mqttClientWrapper = null;

            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            Log.Info("Unregister log messages.");
            MqttNetGlobalLogger.LogMessagePublished -= HandleLogMessagePublished;
        }

        /// <summary>
        /// One attempt: drops any live connection, builds options, connects, then subscribes to the
        /// userId topic. It returns false after disconnecting when options are null, the connect
        /// result is not Success, or the subscription is not granted at QoS 1. Exceptions propagate
        /// to StartConnectLoopAsync.
        /// </summary>
        private async Task<bool> InternalConnectAsync(CancellationToken ct)
        {
            await InternalDisconnectAsync();

            var mqttClientOptions = await GenerateClientOptionsAsync(ct);
            if (mqttClientOptions is null)
            {
                Log.Warn("MQTT Client options were null, aborting connection attempt.");
                await InternalDisconnectAsync();
                return false;
            }

            var mqttClientConnectResult = await mqttClientWrapper.ConnectAsync(mqttClientOptions);
            // A null result also fails, since null?.ResultCode is not Success.
            if (mqttClientConnectResult?.ResultCode != MqttClientConnectResultCode.Success)
            {
                Log.Warn($"MQTT error when trying to connect. ResultCode: {mqttClientConnectResult?.ResultCode}");
                await InternalDisconnectAsync();
                return false;
            }

            // Recorded before subscribing, so a later subscribe failure still leaves this as the
            // last connect time.
            connectedTimestamp = DateTime.UtcNow;

            var mqttSubClientResult = await mqttClientWrapper.SubscribeAsync(
                new MqttTopicFilterBuilder()
                    .WithTopic(userId)
                    .WithAtLeastOnceQoS()
                    .Build());

            // Only the first item is checked because one filter is sent; a missing item or code
            // becomes UnspecifiedError and fails. Both GrantedQoS1 and an AtLeastOnce echoed
            // filter are required, so a broker granting QoS 0 fails the attempt.
            var resultCode = mqttSubClientResult.Items?.FirstOrDefault()?.ResultCode ?? MqttClientSubscribeResultCode.UnspecifiedError;
            if (mqttSubClientResult.Items?.FirstOrDefault()?.TopicFilter?.QualityOfServiceLevel !=
                MqttQualityOfServiceLevel.AtLeastOnce ||
                resultCode != MqttClientSubscribeResultCode.GrantedQoS1)
            {
                Log.Warn($"MQTT error when trying to subscribe. ResultCode: {resultCode}");
                await InternalDisconnectAsync();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no signed URL is produced, which InternalConnectAsync counts as a
        /// failed attempt. The proxy URL is applied only when non-blank and the service does not
        /// report it bypassed.
        /// </summary>
        private async Task<MqttClientOptions> GenerateClientOptionsAsync(CancellationToken ct)
        {
            var proxyUrl = await mqttUrlService.GetProxyUrlAsync(ct);
            var validSignedUrl = await mqttUrlService.TryGenerateSignedUrlAsync(ct);

            if (string.IsNullOrWhiteSpace(validSignedUrl))
            {
                Log.Warn("MQTT Signed url was null, returning empty client options.");
                return null;
            }

            var builder = new MqttClientOptionsBuilder()
                .WithClientId($"{userId}-{clientIdSuffix}")
                .WithWebSocketServer(webSocket =>
                {
                    webSocket.WithUri(validSignedUrl);

                    if (!string.IsNullOrWhiteSpace(proxyUrl) && !mqttUrlService.IsProxyBypassed)
                    {
                        webSocket.WithProxyOptions(proxy => proxy.WithAddress(proxyUrl));
                    }
                })
                .WithCleanSession(false);

            Log.Debug(
                    string.Format(CultureInfo.InvariantCulture, "MQTT Generating client options - proxyUrl: {0}, bypassed: {1}", proxyUrl, mqttUrlService.IsProxyBypassed.ToString(CultureInfo.InvariantCulture)));
            return builder.Build();
        }

        /// <summary>
        /// Only one caller runs the loop at a time; a second caller, such as a disconnect event
        /// during an attempt, returns at once. Failed attempts and non-fatal exceptions are
        /// followed by a five-second wait and a retry, and the loop ends on success or
        /// cancellation.
        /// </summary>
        private async Task StartConnectLoopAsync(CancellationToken ct)
        {
            lock (locker)
            {
                if (isReconnecting)
                {
                    Log.Trace("MQTT connect attempt already ongoing, don't start new connect attempt.");
                    return;
                }

                isReconnecting = true;
            }

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var success = await InternalConnectAsync(ct);
                    if (success)
                    {
                        lock (locker)
                        {
                            // Cleared only on success; on cancellation DisconnectAsync or ConnectAsync resets it.
                            isReconnecting = false;
                        }
                        break;
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Debug($"MQTT Exception when attempting to connect to the stream. Exception: {ex}");
                }

                // Also reached after an exception, so retries after exceptions are paced by the
                // same five seconds.
                await delayService.WaitAsync(reconnectAttemptWaitDuration, ct);
            }
        }

        private Task HandleConnectedEventAsync(MqttClientConnectedEventArgs arg)
        {
            eventStreamConnectionStatusPublisher.Publish(EventStreamConnectionStatus.Connected);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Publishes Disconnected for every disconnect event, then re-enters the connect loop with
        /// the session token; the loop returns at once if one is already running.
        /// </summary>
        private async Task HandleDisconnectedEventAsync(CancellationToken ct, MqttClientDisconnectedEventArgs e)
        {
            eventStreamConnectionStatusPublisher.Publish(EventStreamConnectionStatus.Disconnected);
            if (e.Exception != null)
            {
                // Warns only for an error disconnect within 90 seconds of the last connect: a drop
                // 30 seconds in is logged, one after two hours is not. The reconnect happens
                // either way.
                if (DateTime.UtcNow.Subtract(connectedTimestamp) < TimeSpan.FromSeconds(90))
                {
                    Log.Warn($"MQTT disconnect event. Exception: {e.Exception}");
                }
            }

            await StartConnectLoopAsync(ct);
        }

        private void HandleMessageReceivedEvent(MqttApplicationMessageReceivedEventArgs e)
        {
            // The payload is decoded as UTF-8 only for the trace log; observers get the original
            // message object.
            var messageText = Encoding.UTF8.GetString(e.ApplicationMessage.Payload);

            Log.Trace($"MQTT received message {e.ApplicationMessage.Topic}, {messageText}.");

            subject.OnNext(e.ApplicationMessage);
        }

        private async Task InternalDisconnectAsync()
        {
            // Acts only on a present, connected client, so the repeated calls on every failure
            // path of InternalConnectAsync do nothing extra.
            if (mqttClientWrapper != null && mqttClientWrapper.IsConnected)
            {
                Log.Info("Disconnecting MQTT stream.");
                await mqttClientWrapper.DisconnectAsync();
                Log.Info("Disconnected MQTT stream.");
            }
        }

        /// <summary>
        /// Formats each MQTTnet log entry with time, thread, current client hash, source and level,
        /// appending exception text when present. Warnings and errors whose innermost exception is
        /// ObjectDisposedException drop to trace; other warnings and errors become warnings, info
        /// stays info, and verbose or unknown levels become trace.
        /// </summary>
        private void HandleLogMessagePublished(object sender, MqttNetLogMessagePublishedEventArgs e)
        {
            var message = e.LogMessage;

            // The client hash tells lines from successive clients apart and is empty when no
            // client exists.
            var logMsg = $"MQTT [{message.Timestamp:O}] [{message.ThreadId}] [{mqttClientWrapper?.GetHashCode()}] " +
                         $"[{message.Source}] [{message.Level}]: {message.Message}";

            if (e.LogMessage.Exception != null)
            {
                logMsg += Environment.NewLine + e.LogMessage.Exception?.ToString();
            }

            switch (e.LogMessage.Level)
            {
                // These guarded cases precede the plain Warning and Error cases because the switch
                // takes the first case that matches.
                case MqttNetLogLevel.Warning when e.LogMessage?.Exception?.MostInnerException() is ObjectDisposedException:
                case MqttNetLogLevel.Error when e.LogMessage?.Exception?.MostInnerException() is ObjectDisposedException:
                    Log.Trace(logMsg);
                    break;
                case MqttNetLogLevel.Warning:
                case MqttNetLogLevel.Error:
                    Log.Warn(logMsg);
                    break;
                case MqttNetLogLevel.Info:
                    Log.Info(logMsg);
                    break;
                case MqttNetLogLevel.Verbose:
                default:
                    Log.Trace(logMsg);
                    break;
            }
        }
    }
}
