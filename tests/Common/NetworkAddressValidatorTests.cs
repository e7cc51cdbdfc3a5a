/*
 * Checks which addresses NetworkAddressValidator accepts once their port is taken into account,
 * and its error message.
 */
using Common.NetUtilities;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// The address rule of Common's NetworkAddressValidator, with its message from Common's resources.
    /// </summary>
    public class NetworkAddressValidatorTests
    {
        [Theory]
        [InlineData("http://camera.example:8080", true)]
        [InlineData("camera.example:", true)]
        [InlineData("camera.example:0", false)]
        [InlineData("camera.example:80:80", false)]
        [InlineData("1234", false)]
        public void AddressIsCheckedWithItsPort(string address, bool valid)
        {
            var validator = new NetworkAddressValidator();

            Assert.Equal(valid, validator.Validate(address));
            // The message is the same whether or not the address was valid.
            Assert.Equal("IP address is invalid.", validator.ErrorMessage);
        }
    }
}
