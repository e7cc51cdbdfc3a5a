using System;
using MQTTnet.Diagnostics.Logger;

namespace NorraRia.Event.Private
{
    /// <summary>
    /// The one MQTTnet logger of this process: MqttClientFactoryWrapper makes its clients with it,
    /// and LogMessagePublished reports what they log.
    /// </summary>
    internal static class MqttNetGlobalLogger
    {
        public static readonly MqttNetEventLogger Logger = new MqttNetEventLogger();

        public static event EventHandler<MqttNetLogMessagePublishedEventArgs> LogMessagePublished
        {
            add => Logger.LogMessagePublished += value;
            remove => Logger.LogMessagePublished -= value;
        }
    }
}
