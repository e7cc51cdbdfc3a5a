using System.Collections.Generic;

namespace Common.System
{
    /// <summary>
    /// Implementation of the <see cref="Optional{T}"/> pattern.
    /// Works like a box which contains either nothing, or a instance of type T.
    /// </summary>
    /// <typeparam name="T">The type of value to store</typeparam>
    public sealed class Optional<T>
    {
        /// <summary>
        /// Gets a value indicating whether there is a value stored.
        /// </summary>
        public bool IsPresent { get; }

        /// <summary>
        /// Gets the value stored.
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// The constructor is private, so instances can only be made through Empty and For; this
        /// keeps IsPresent tied to the way the value was supplied.
        /// </summary>
        private Optional(T value, bool isPresent)
        {
            Value = value;
            IsPresent = isPresent;
        }

        /// <summary>
        /// Compares the optional values for equalness.
        /// </summary>
        /// <param name="left">Left side.</param>
        /// <param name="right">Right side.</param>
        /// <returns>True if equal, false otherwise.</returns>
        public static bool operator ==(Optional<T> left, Optional<T> right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Compares the optional values for inequalness.
        /// </summary>
        /// <param name="left">Left side.</param>
        /// <param name="right">Right side.</param>
        /// <returns>True if not equal, false otherwise.</returns>
        public static bool operator !=(Optional<T> left, Optional<T> right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Creates an empty optional type.
        /// </summary>
        /// <returns>An empty optional.</returns>
        public static Optional<T> Empty()
        {
            // An empty optional still holds default(T) in Value, so reading Value without first
            // checking IsPresent yields null or zero rather than an error.
            return new Optional<T>(default(T), isPresent: false);
        }

        /// <summary>
        /// Creates an optional type for a value.
        /// </summary>
        /// <param name="value">The value to store in the optional.</param>
        /// <returns>An optional containing the <paramref name="value"/>.</returns>
        public static Optional<T> For(T value)
        {
            // A null value is still stored as present, so For(null) is not equal to Empty() even
            // though both hold the same Value.
            return new Optional<T>(value, isPresent: true);
        }

        /// <summary>
        /// Returns the <see cref="Value"/> if <see cref="IsPresent"/>, 
        /// otherwise <paramref name="otherValue"/>.
        /// </summary>
        /// <param name="otherValue">The value to return if not <see cref="IsPresent"/>.</param>
        /// <returns>The contained values.</returns>
        public T Or(T otherValue)
        {
            return IsPresent ? Value : otherValue;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Two references to the same instance match here before any field comparison takes
            // place.
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as Optional<T>;
            // Casting with as turns null and any other type into a false result; after the cast,
            // the call goes to the private typed overload, not back to this method.
            return other != null && Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by a prime spreads the presence flag across the bits of the hash,
                // and unchecked lets the product wrap around on overflow instead of throwing.
                return (IsPresent.GetHashCode() * 397) ^ EqualityComparer<T>.Default.GetHashCode(Value);
            }
        }

        private bool Equals(Optional<T> other)
        {
            // Presence is checked first, so an empty optional never equals a present one, even
            // when the present one holds default(T).
            return IsPresent == other.IsPresent &&
                   EqualityComparer<T>.Default.Equals(Value, other.Value);
        }
    }
}
