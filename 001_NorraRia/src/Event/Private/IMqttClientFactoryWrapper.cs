/*
 * Creates an MQTT client instance.
 */
using MQTTnet;

namespace NorraRia.Event.Private
{
    internal interface IMqttClientFactoryWrapper
    {
        IMqttClient CreateMqttClient();
    }
}
