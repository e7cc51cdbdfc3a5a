using MQTTnet;
using MQTTnet.Client;

namespace NorraRia.Event.Private
{
    internal class MqttClientFactoryWrapper : IMqttClientFactoryWrapper
    {
        private readonly IMqttClientFactory mqttClientFactory;

        public MqttClientFactoryWrapper()
        {
            // One factory per wrapper instance; every client made through it comes from this
            // factory.
            mqttClientFactory = new MqttFactory();
        }

        public IMqttClient CreateMqttClient()
        {
            return mqttClientFactory.CreateMqttClient();
        }
    }
}
