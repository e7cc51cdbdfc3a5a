/*
 * Read-only application integer for the system-ready timeout, seeded with 60.
 */
using System;
using CameraCompanion.Metadata.SystemReady;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SystemReadyTimeoutSetting : ApplicationReadOnlySetting<int>, ISystemReadyTimeoutSetting
    {
        public SystemReadyTimeoutSetting() : base(60)
        {
        }
        
        /// <summary>
        /// Value is read as seconds, so the starting value 60 becomes a one-minute TimeSpan.
        /// </summary>
        public TimeSpan Timeout => TimeSpan.FromSeconds(Value);
    }
}
