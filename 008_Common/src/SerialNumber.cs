using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// Represents a serial number of a device.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    [JsonConverter(typeof(SerialNumberConverter))]
    public readonly struct SerialNumber : IEquatable<SerialNumber>, IComparable<SerialNumber>, IComparable
    {
        /// <summary>
        /// The default value, with a null value. It is distinct from Undefined, which holds actual
        /// text.
        /// </summary>
        public static readonly SerialNumber Empty = new SerialNumber();
        /// <summary>
        /// The length required by IsValidCompanionSerialNumber only. The constructor does not
        /// enforce it.
        /// </summary>
        private const int SerialNumberLength = 12;
        private static readonly Regex OnlyHexadecimalCharactersRegex = new Regex("^[a-fA-F0-9]+$");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string value;
        
        /// <summary>
        /// Accepts any non-blank text without checking length or hex digits. It only normalises the
        /// text to uppercase, so "00408c" equals "00408C".
        /// </summary>
        public SerialNumber(string serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            this.value = serialNumber.ToUpperInvariant();
        }

        /// <summary>
        /// Undefined serial number as defined in the camera discovery protocol.
        /// </summary>
        public static SerialNumber Undefined => new SerialNumber("000000000000");

        /// <summary>
        /// True only for the default value, because the constructor rejects blank input.
        /// </summary>
        public bool IsEmpty => this.value == null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => this.IsEmpty
            ? "Uninitialized"
            : this.ToString();

        public static implicit operator string(SerialNumber serialNumber)
        {
            return serialNumber.ToString();
        }

        /// <summary>
        /// Blank or null strings convert to Empty instead of throwing.
        /// </summary>
        public static implicit operator SerialNumber(string serialNumber)
        {
            return FromString(serialNumber);
        }

        public static bool operator ==(SerialNumber first, SerialNumber second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(SerialNumber first, SerialNumber second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Ordinal comparison orders Empty (null) before every non-empty value.
        /// </summary>
        public static bool operator <=(SerialNumber first, SerialNumber second) =>
            string.Compare(first.value, second.value, StringComparison.Ordinal) <= 0;

        public static bool operator >=(SerialNumber first, SerialNumber second) =>
            string.Compare(first.value, second.value, StringComparison.Ordinal) >= 0;

        public static bool operator <(SerialNumber first, SerialNumber second) =>
            string.Compare(first.value, second.value, StringComparison.Ordinal) < 0;

        public static bool operator >(SerialNumber first, SerialNumber second) =>
            string.Compare(first.value, second.value, StringComparison.Ordinal) > 0;

        /// <summary>
        /// Requires exactly 12 hexadecimal characters in either case. The check works on the raw
        /// string and does not need a SerialNumber.
        /// </summary>
        public static bool IsValidCompanionSerialNumber(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                return false;
            }

            return serialNumber.Length == SerialNumberLength && IsOnlyHexadecimalCharacters(serialNumber);
        }

        /// <summary>
        /// Creates an <see cref="SerialNumber"/> from its string representation.
        /// </summary>
        /// <param name="serialNumber">A string containing a serial number to convert.</param>
        /// <returns>An <see cref="SerialNumber"/> equivalent to the serial number contained in value.</returns>
        public static SerialNumber FromString(string serialNumber)
        {
            // Returns Empty for blank input, unlike the constructor, which throws.
            return !string.IsNullOrWhiteSpace(serialNumber) ? new SerialNumber(serialNumber) : Empty;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns><c>true</c> if this instance and <paramref name="other"/> are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(SerialNumber other)
        {
            // Compares uppercase text, so the comparison is effectively case-insensitive with
            // respect to the original input.
            return this.value == other.value;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is SerialNumber number && Equals(number);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return value?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Compares this instance to a specified <see cref="Object"/> and indicates 
        /// whether this instance precedes, follows, or appears in the same position in 
        /// the sort order as the specified <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">An <see cref="Object"/> to compare to this instance.</param>
        /// <returns>An integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the value parameter.</returns>
        public int CompareTo(object obj)
        {
            // Objects that are not a SerialNumber, including null, sort before this instance.
            if (obj is SerialNumber number)
            {
                return CompareTo(number);
            }

            return 1;
        }

        /// <summary>
        /// Compares this instance to a specified <see cref="SerialNumber"/> instance and 
        /// indicates whether this instance precedes, follows, or appears in the same position 
        /// in the sort order as the specified <see cref="SerialNumber"/> instance.
        /// </summary>
        /// <param name="other"/>
        /// <returns>An integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the value parameter.</returns>
        public int CompareTo(SerialNumber other)
        {
            return string.Compare(this.value, other.value, StringComparison.Ordinal);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Empty becomes "", so the implicit conversion to string never returns null.
            return value ?? string.Empty;
        }

        private static bool IsOnlyHexadecimalCharacters(string serialNumber)
        {
            return OnlyHexadecimalCharactersRegex.IsMatch(serialNumber);
        }
    }
}
