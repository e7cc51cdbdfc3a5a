/*
 * Checks Parameter's guard helpers: each throws the matching ArgumentException type naming the
 * parameter, and on valid input returns its argument unchanged or does nothing.
 */
namespace Tests.Core
{
    using System;
    using Telvonex.Core.Contracts;
    using Xunit;

    public class ParameterTests
    {
        [Fact]
        public void RequiresNotNullThrowsForNullNamingTheParameter()
        {
            string serialNumber = null;

            // Called as an extension with no name given, the exception still names the caller's
            // variable, serialNumber.
            var exception = Assert.Throws<ArgumentNullException>(() => serialNumber.RequiresNotNull());

            Assert.Equal(nameof(serialNumber), exception.ParamName);
            Assert.Equal("x", Parameter.RequiresNotNull("x", "name"));
        }

        /// <summary>
        /// Null gives ArgumentNullException; empty and whitespace-only text give plain
        /// ArgumentException.
        /// </summary>
        [Theory]
        [InlineData(null, typeof(ArgumentNullException))]
        [InlineData("", typeof(ArgumentException))]
        [InlineData(" \t", typeof(ArgumentException))]
        public void RequiresNotNullOrWhiteSpaceThrowsForMissingText(string name, Type expected)
        {
            var exception = Assert.Throws(expected, () => Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name)));

            // The cast holds for every row, because ArgumentNullException derives from
            // ArgumentException.
            Assert.Equal(nameof(name), ((ArgumentException)exception).ParamName);
            Assert.Equal("ACCC", "ACCC".RequiresNotNullOrWhiteSpace());
        }

        [Fact]
        public void RequiresThrowsWhenTheConditionFails()
        {
            var exception = Assert.Throws<ArgumentException>(() => Parameter.Requires(1 > 2, "Must be larger"));

            // StartsWith rather than Equal, because the exception message may carry appended text
            // after the given message.
            Assert.StartsWith("Must be larger", exception.Message);
            Parameter.Requires(2 > 1);
        }
    }
}
