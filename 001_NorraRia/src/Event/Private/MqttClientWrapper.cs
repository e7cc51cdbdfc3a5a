/*
 * Wraps one MQTTnet client, passing connect, disconnect and subscribe calls straight through. The
 * constructor hooks the client's three events once, and each hook forwards to a replaceable
 * handler field. Callers therefore swap or clear handlers with the Use methods rather than adding
 * and removing event subscriptions. The message handler is synchronous, and its forwarder returns
 * a completed task after calling it.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using MQTTnet;
using MQTTnet.Packets;

namespace NorraRia.Event.Private
{
    internal class MqttClientWrapper : IMqttClientWrapper
    {
        private readonly IMqttClient mqttClient;
        private Func<MqttClientConnectedEventArgs, Task> connectedHandler;
        private Func<MqttClientDisconnectedEventArgs, Task> disconnectedHandler;
        private Action<MqttApplicationMessageReceivedEventArgs> messageReceivedHandler;

        public MqttClientWrapper(IMqttClientFactoryWrapper mqttClientFactoryWrapper)
        {
            mqttClient = mqttClientFactoryWrapper.CreateMqttClient();

            // The client's events call whichever handler the Use methods set last; null sets none.
            mqttClient.ConnectedAsync += e => connectedHandler?.Invoke(e) ?? Task.CompletedTask;
            mqttClient.DisconnectedAsync += e => disconnectedHandler?.Invoke(e) ?? Task.CompletedTask;
            mqttClient.ApplicationMessageReceivedAsync += e =>
            {
                messageReceivedHandler?.Invoke(e);
                return Task.CompletedTask;
            };
        }

        public bool IsConnected => mqttClient.IsConnected;

        public void Dispose()
        {
            mqttClient?.Dispose();
        }

        public Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options)
        {
            return mqttClient.ConnectAsync(options);
        }

        public Task DisconnectAsync()
        {
            return mqttClient.DisconnectAsync();
        }

        public Task<MqttClientSubscribeResult> SubscribeAsync(params MqttTopicFilter[] topicFilters)
        {
            // All filters go into one subscribe options object and so are sent in a single
            // subscribe request.
            return mqttClient.SubscribeAsync(new MqttClientSubscribeOptions { TopicFilters = topicFilters.ToList() });
        }

        public void UseConnectedHandler(Func<MqttClientConnectedEventArgs, Task> handler)
        {
            connectedHandler = handler;
        }

        public void UseDisconnectedHandler(Func<MqttClientDisconnectedEventArgs, Task> handler)
        {
            disconnectedHandler = handler;
        }

        public void UseApplicationMessageReceivedHandler(Action<MqttApplicationMessageReceivedEventArgs> handler)
        {
            messageReceivedHandler = handler;
        }

        /// <summary>
        /// Returns the inner client's hash, so EventStreamConnector's log lines identify the
        /// underlying MQTTnet client.
        /// </summary>
        public override int GetHashCode()
        {
            return mqttClient.GetHashCode();
        }
    }
}
