/*
 * Wraps a password string in an immutable value type that is created through FromString. Creation
 * rejects null, empty and over-64-character input, so any created instance holds 1 to 64
 * characters. The default value, exposed as Empty, holds null, which IsEmpty reports and which
 * equality and hashing treat as its own distinct value.
 */
using System;
using System.Diagnostics;
using Telvonex.Core.Contracts;

namespace Common
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public readonly struct DevicePassword : IEquatable<DevicePassword>
    {
        public static readonly DevicePassword Empty;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string value;

        private DevicePassword(string password)
        {
            Parameter.RequiresNotNull(password);
            Parameter.Requires(password.Length > 0, "Password cannot be empty");
            // A 64-character string passes and a 65-character one fails.
            Parameter.Requires(password.Length <= 64, "Password must not exceed 64 characters");

            this.value = password;
        }

        /// <summary>
        /// Only the default instance can hold null, since the constructor rejects it.
        /// </summary>
        public bool IsEmpty => value == null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => IsEmpty
            ? "Uninitialized"
            : $"\"{this}\"";

        public static bool operator ==(DevicePassword first, DevicePassword second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(DevicePassword first, DevicePassword second)
        {
            return !(first == second);
        }

        public static DevicePassword FromString(string password)
        {
            return new DevicePassword(password);
        }

        public bool Equals(DevicePassword other)
        {
            // String == is ordinal and handles null, so two Empty values are equal and Empty never
            // equals a created password.
            return value == other.value;
        }

        public override bool Equals(object obj) => obj is DevicePassword password && Equals(password);

        public override int GetHashCode()
        {
            // Empty hashes to 0, matching Equals treating all Empty values as equal.
            return value?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            // Returns the stored string itself, so Empty yields null rather than an empty string.
            return this.value;
        }
    }
}
