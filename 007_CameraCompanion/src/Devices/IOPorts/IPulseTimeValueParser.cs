/*
 * Parses a raw pulse time string into a TimeSpan duration.
 */
using System;

namespace CameraCompanion.Devices.IOPorts
{
    public interface IPulseTimeValueParser
    {
        TimeSpan ParsePulseTimeString(string pulseTimeRaw);
    }
}
