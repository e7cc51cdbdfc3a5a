using System;
using Common.OS;
using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The version of the operating system.
    /// </summary>
    internal interface IOSVersion : IProductSetting<Version>
    {
    }
}
