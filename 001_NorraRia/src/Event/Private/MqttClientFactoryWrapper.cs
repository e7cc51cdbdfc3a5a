/*
 * Creates MQTT clients from one MQTTnet factory built with the library's global logger, so their
 * log output reaches MqttNetGlobalLogger subscribers.
 */
using MQTTnet;

namespace NorraRia.Event.Private
{
    internal class MqttClientFactoryWrapper : IMqttClientFactoryWrapper
    {
        private readonly MqttClientFactory mqttClientFactory;

        public MqttClientFactoryWrapper()
        {
            mqttClientFactory = new MqttClientFactory(MqttNetGlobalLogger.Logger);
        }

        public IMqttClient CreateMqttClient()
        {
            return mqttClientFactory.CreateMqttClient();
        }
    }
}
