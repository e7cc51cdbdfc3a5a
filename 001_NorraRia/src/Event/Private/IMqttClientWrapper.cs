using MQTTnet.Client;
using MQTTnet.Client.Connecting;
using MQTTnet.Client.Options;
using System;
using System.Threading.Tasks;

namespace NorraRia.Event.Private
{
    /// <summary>
    /// Thin wrapper over an MQTTnet client so that tests can replace it.
    /// </summary>
    internal interface IMqttClientWrapper : IDisposable
    {
        bool IsConnected { get; }

        Task<MqttClientAuthenticateResult> ConnectAsync(IMqttClientOptions options);

        Task DisconnectAsync();

        Task<MQTTnet.Client.Subscribing.MqttClientSubscribeResult> SubscribeAsync(params MQTTnet.MqttTopicFilter[] topicFilters);

        /// <summary>
        /// Handlers are registered before ConnectAsync so that the first connection events are not
        /// missed.
        /// </summary>
        void UseConnectedHandler(Func<MQTTnet.Client.Connecting.MqttClientConnectedEventArgs, Task> handler);

        void UseDisconnectedHandler(Func<MQTTnet.Client.Disconnecting.MqttClientDisconnectedEventArgs, Task> handler);

        void UseApplicationMessageReceivedHandler(Action<MQTTnet.MqttApplicationMessageReceivedEventArgs> handler);
    }
}
