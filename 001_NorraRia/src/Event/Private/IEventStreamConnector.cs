/*
 * Connects an MQTT event stream for a user and returns incoming messages as an observable;
 * DisconnectAsync ends it.
 */
using System;
using System.Threading.Tasks;
using MQTTnet;

namespace NorraRia.Event.Private
{
    internal interface IEventStreamConnector : IDisposable
    {
        Task<IObservable<MqttApplicationMessage>> ConnectAsync(string userId);

        Task DisconnectAsync();
    }
}
