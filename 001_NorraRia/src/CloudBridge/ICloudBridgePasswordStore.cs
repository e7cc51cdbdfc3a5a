/*
 * Read-write holder of the cloud bridge password, kept as a SecureString.
 */
using System.Security;

namespace NorraRia.CloudBridge
{
    public interface ICloudBridgePasswordStore
    {
        SecureString Password { get; set; }
    }
}
