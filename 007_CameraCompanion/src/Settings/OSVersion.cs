/*
 * Captures the running operating system's version number once, when the setting is constructed.
 */
using System;
using Common.OS;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class OSVersion : ProductSetting<Version>, IOSVersion
    {
        public OSVersion() : base(Environment.OSVersion.Version)
        {
        }
    }
}
