/*
 * Turns a device pulse time string into a TimeSpan. Blank input or "0" gives 7 seconds, and a
 * string ending in a digit is read as whole milliseconds, so "500" gives 500 ms. Anything else is
 * read as leading digits scaled by a trailing unit letter.
 */
namespace CameraCompanion.Devices.IOPorts.Private
{
    using System;
    using System.Linq;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;

    internal sealed class PulseTimeValueParser : IPulseTimeValueParser
    {
        public TimeSpan ParsePulseTimeString(string pulseTimeRaw)
        {
            const int DefaultPortPulseTime = 7;

            if (string.IsNullOrWhiteSpace(pulseTimeRaw) || pulseTimeRaw == "0")
            {
                return TimeSpan.FromSeconds(DefaultPortPulseTime);
            }

            char timeUnit = pulseTimeRaw.Last();
            if (char.IsDigit(timeUnit))
            {
                int pulseTimeMillisecondParam;
                if (int.TryParse(pulseTimeRaw, out pulseTimeMillisecondParam))
                {
                    return TimeSpan.FromMilliseconds(pulseTimeMillisecondParam);
                }

                // A string that ends in a digit but fails the whole-string parse, such as "1.5" or
                // a value beyond int range, falls back to 7 ms.
                return TimeSpan.FromMilliseconds(DefaultPortPulseTime);
            }

            return ParsePulseTimeWithTimeUnit(pulseTimeRaw, timeUnit);
        }

        private static TimeSpan ParsePulseTimeWithTimeUnit(string pulseTimeRaw, char timeUnit)
        {
            const char TimeUnitSeconds = 's';
            const char TimeUnitHundredthsOfASecond = 'h';

            int pulseTimeParam;
            if (
                !int.TryParse(new string(pulseTimeRaw.TakeWhile(c => char.IsDigit(c)).ToArray()), out pulseTimeParam))
            {
                throw new VapixException("Pulse time (Output.PulseTime) parameter could not be parsed");
            }

            TimeSpan ioPortPulseTime;
            switch (timeUnit)
            {
                case TimeUnitHundredthsOfASecond:
                    // Dividing by 100.0 keeps the fraction: "25h" gives 0.25 seconds, where
                    // integer division would give 0.
                    ioPortPulseTime = TimeSpan.FromSeconds(pulseTimeParam / 100.0);
                    break;
                case TimeUnitSeconds:
                    ioPortPulseTime = TimeSpan.FromSeconds(pulseTimeParam);
                    break;
                // Any other unit letter, such as the "m" in "5m", is logged and rejected with a
                // VapixException.
                default:
                    Log.Warn($"Unknown time unit type, value was {pulseTimeRaw}");
                    throw new VapixException("Pulse time (Output.PulseTime) parameter has unknown unit type");
            }

            return ioPortPulseTime;
        }
    }
}
