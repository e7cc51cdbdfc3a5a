/*
 * Disposable wrapper over an MQTT client, offering connection state, connect, disconnect and topic
 * subscription, plus registration of handlers for connection, disconnection and received messages.
 */
using MQTTnet;
using System;
using System.Threading.Tasks;

namespace NorraRia.Event.Private
{
    internal interface IMqttClientWrapper : IDisposable
    {
        bool IsConnected { get; }

        Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options);

        Task DisconnectAsync();

        Task<MqttClientSubscribeResult> SubscribeAsync(params MQTTnet.Packets.MqttTopicFilter[] topicFilters);

        /// <summary>
        /// The connected and disconnected handlers return tasks, while the message handler is a
        /// plain synchronous action.
        /// </summary>
        void UseConnectedHandler(Func<MqttClientConnectedEventArgs, Task> handler);

        void UseDisconnectedHandler(Func<MqttClientDisconnectedEventArgs, Task> handler);

        void UseApplicationMessageReceivedHandler(Action<MQTTnet.MqttApplicationMessageReceivedEventArgs> handler);
    }
}
