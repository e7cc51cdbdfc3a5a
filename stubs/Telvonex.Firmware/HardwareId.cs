// Stand-in for the maker's firmware information library (Telvonex.Firmware): a device model's hardware id.
using System;

namespace Telvonex.Firmware.FirmwareInfo
{
    /// <summary>A hardware id, compared without regard to case.</summary>
    public sealed class HardwareId : IEquatable<HardwareId>
    {
        private readonly string value;

        public HardwareId(string value)
        {
            this.value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public bool Equals(HardwareId other)
        {
            return other != null && string.Equals(this.value, other.value, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as HardwareId);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.value);
        }

        public override string ToString()
        {
            return this.value;
        }
    }
}

namespace Telvonex.Firmware
{
    /// <summary>The program's usings name this namespace; the calls it makes go to Telvonex.Firmware.FirmwareInfo.</summary>
    internal static class FirmwareNamespace
    {
    }
}
