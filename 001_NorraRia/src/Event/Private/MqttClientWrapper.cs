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
        private Func<MqttApplicationMessageReceivedEventArgs, Task> messageReceivedHandler;

        public MqttClientWrapper(IMqttClientFactoryWrapper mqttClientFactoryWrapper)
        {
            // The wrapper owns the inner client and disposes it with itself.
            mqttClient = mqttClientFactoryWrapper.CreateMqttClient();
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
            return mqttClient.SubscribeAsync(new MqttClientSubscribeOptions { TopicFilters = topicFilters.ToList() });
        }

        public void UseConnectedHandler(Func<MqttClientConnectedEventArgs, Task> handler)
        {
            // Each call replaces the handler before, as null clears it.
            mqttClient.ConnectedAsync -= connectedHandler;
            connectedHandler = handler;
            mqttClient.ConnectedAsync += handler;
        }

        public void UseDisconnectedHandler(Func<MqttClientDisconnectedEventArgs, Task> handler)
        {
            mqttClient.DisconnectedAsync -= disconnectedHandler;
            disconnectedHandler = handler;
            mqttClient.DisconnectedAsync += handler;
        }

        public void UseApplicationMessageReceivedHandler(Action<MqttApplicationMessageReceivedEventArgs> handler)
        {
            mqttClient.ApplicationMessageReceivedAsync -= messageReceivedHandler;
            messageReceivedHandler = handler == null ? null : e =>
            {
                handler(e);
                return Task.CompletedTask;
            };
            mqttClient.ApplicationMessageReceivedAsync += messageReceivedHandler;
        }

        /// <summary>
        /// Forwarded so the wrapper and the client it wraps report the same hash, which the
        /// connector writes into log lines.
        /// </summary>
        public override int GetHashCode()
        {
            return mqttClient.GetHashCode();
        }
    }
}
