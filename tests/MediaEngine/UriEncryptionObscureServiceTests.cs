/*
 * Checks that the key and nonce query values are each replaced by an asterisk while other
 * parameters stay as they were, and that a null source gives an empty string.
 */
namespace Tests.MediaEngine
{
    using Telvonex.MediaEngine.UI.Private;
    using Xunit;

    public class UriEncryptionObscureServiceTests
    {
        [Fact]
        public void TheSourcesKeyAndNonceAreMaskedBeforeItIsLogged()
        {
            Assert.Equal(
                "rtsp://127.0.0.1/media?key=*&nonce=*&fps=25",
                UriEncryptionObscureService.GetSourceWithObscuredEncryption("rtsp://127.0.0.1/media?key=s3cr3t&nonce=42&fps=25"));
            Assert.Equal(string.Empty, UriEncryptionObscureService.GetSourceWithObscuredEncryption(null));
        }
    }
}
