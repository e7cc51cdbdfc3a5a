/*
 * Gives the delay before the next reconnection attempt from a running count of failures. The
 * intervals are read once from the connection configuration at construction, and Reset restarts
 * the count.
 */
using System;
using Common.Settings;
using Telvonex.Core.Logging;

namespace CameraCompanion.Media.Video.Private
{
    internal class ReconnectionTimer : IReconnectionTimer
    {
        private const int AllowedShortReconnectionAttempts = 2;
        private const int AllowedNormalReconnectionAttempts = 7;

        private readonly ConnectionConfiguration connectionConfiguration;
        private readonly ILog log = Log.Create();
        private int failedConnectionAttempts;

        public ReconnectionTimer(IConnectionConfigurationSetting connectionConfigurationSetting)
        {
            connectionConfiguration = connectionConfigurationSetting.Value;
        }
        
        public TimeSpan NextReconnectionInterval()
        {
            // The attempt is counted before the interval is chosen. With ConnectionConfiguration's
            // constructor defaults, calls 1 and 2 give 2 seconds, calls 3 to 7 give 30 seconds,
            // and every call from 8 on gives 5 minutes until Reset.
            failedConnectionAttempts++;
            TimeSpan interval;

            if (failedConnectionAttempts <= AllowedShortReconnectionAttempts)
            {
                interval = connectionConfiguration.ShortReconnectionInterval;
            }
            else if (failedConnectionAttempts <= AllowedNormalReconnectionAttempts)
            {
                interval = connectionConfiguration.NormalReconnectionInterval;
            }
            else
            {
                interval = connectionConfiguration.LongReconnectionInterval;
            }

            log.Info("Reconnection attempts: {0}. Next reconnection interval: {1}", failedConnectionAttempts, interval);

            return interval;
        }

        public void Reset()
        {
            log.Info("Connection timer reset.");
            failedConnectionAttempts = 0;
        }
    }
}
