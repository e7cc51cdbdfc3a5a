/*
 * Value type wrapping a device identifier string, with equality by ordinal string comparison. An
 * id built through the constructor must be non-null and not whitespace, while default holds null,
 * which IsEmpty reports.
 */
using System;
using System.Diagnostics;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public readonly struct DeviceId : IEquatable<DeviceId>
    {
        /// <summary>
        /// Same as default(DeviceId): its value is null, which the constructor never allows.
        /// </summary>
        public static readonly DeviceId Empty = default;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string value;

        public DeviceId(string deviceId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            value = deviceId;
        }

        public bool IsEmpty => value == null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => IsEmpty ? "Uninitialized" : ToString();

        public static implicit operator string(DeviceId deviceId)
        {
            return deviceId.ToString();
        }

        public static bool operator ==(DeviceId first, DeviceId second)
        {
            return first.value == second.value;
        }

        public static bool operator !=(DeviceId first, DeviceId second)
        {
            return !(first == second);
        }

        public bool Equals(DeviceId other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceId deviceId && Equals(deviceId);
        }

        public override int GetHashCode()
        {
            // Empty ids hash to 0, consistent with == treating two null values as equal.
            return value?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            // Never returns null: an empty id gives an empty string, and so does the implicit
            // string conversion.
            return value ?? string.Empty;
        }
    }
}
