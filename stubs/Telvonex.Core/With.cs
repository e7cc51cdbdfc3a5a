// Stand-in for the maker's Telvonex.Core library (not part of this commit): an optional argument of
// the immutable types' With(...) copy methods.
namespace Telvonex.Core
{
    /// <summary>
    /// A value that is either given or left out; <c>default</c> leaves it out. A With method copies
    /// each property from its argument when given, or keeps the old one (<see cref="Or"/>).
    /// </summary>
    public readonly struct With<T>
    {
        private readonly T value;
        private readonly bool hasValue;

        private With(T value)
        {
            this.value = value;
            this.hasValue = true;
        }

        public static implicit operator With<T>(T value) => new With<T>(value);

        /// <summary>
        /// The given value, or <paramref name="current"/> when none was given.
        /// </summary>
        public T Or(T current) => this.hasValue ? this.value : current;
    }
}
