/*
 * Immutable description of one IO port on a device: its index, direction, whether it is
 * configurable, its usage text and its pulse duration.
 */
using System;

namespace CameraCompanion.Devices.IOPorts
{
    /// <summary>
    /// Represents a single IO port on a device.
    /// </summary>
    public class IOPort
    {
        public IOPort(
            int portIndex,
            bool isInput,
            bool isConfigurable,
            string usage,
            TimeSpan pulseTime)
        {
            PortIndex = portIndex;
            IsInput = isInput;
            IsConfigurable = isConfigurable;
            Usage = usage;
            PulseTime = pulseTime;
        }

        public int PortIndex { get; }

        public bool IsInput { get; }

        /// <summary>
        /// Direction is a single flag, so every port is exactly one of input or output.
        /// </summary>
        public bool IsOutput => !IsInput;

        public bool IsConfigurable { get; }

        public string Usage { get; }

        public TimeSpan PulseTime { get; }

        /// <summary>
        /// Rounds to whole seconds with Math.Round's default midpoint-to-even rule, so 2.5 s gives
        /// 2 and 3.5 s gives 4.
        /// </summary>
        public uint PulseTimeInSeconds => (uint)Math.Round(PulseTime.TotalSeconds, 0);
    }
}
