using System;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Client.Connecting;
using MQTTnet.Client.Disconnecting;
using MQTTnet.Client.Options;
using MQTTnet.Client.Subscribing;

namespace NorraRia.Event.Private
{
    internal class MqttClientWrapper : IMqttClientWrapper
    {
        private readonly IMqttClient mqttClient;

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

        public Task<MqttClientAuthenticateResult> ConnectAsync(IMqttClientOptions options)
        {
            return mqttClient.ConnectAsync(options);
        }

        public Task DisconnectAsync()
        {
            return mqttClient.DisconnectAsync();
        }

        public Task<MqttClientSubscribeResult> SubscribeAsync(params MqttTopicFilter[] topicFilters)
        {
            return mqttClient.SubscribeAsync(topicFilters);
        }

        public void UseConnectedHandler(Func<MqttClientConnectedEventArgs, Task> handler)
        {
            mqttClient.UseConnectedHandler(handler);
        }

        public void UseDisconnectedHandler(Func<MqttClientDisconnectedEventArgs, Task> handler)
        {
            mqttClient.UseDisconnectedHandler(handler);
        }

        public void UseApplicationMessageReceivedHandler(Action<MqttApplicationMessageReceivedEventArgs> handler)
        {
            mqttClient.UseApplicationMessageReceivedHandler(handler);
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
