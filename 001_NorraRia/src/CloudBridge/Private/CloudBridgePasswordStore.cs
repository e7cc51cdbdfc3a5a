/*
 * Holds the optional cloud bridge password. Set it before CloudBridgeAuthenticationService first
 * reads it and caches the result.
 */
namespace NorraRia.CloudBridge.Private {

    using System.Security;

    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal class CloudBridgePasswordStore : ICloudBridgePasswordStore {

        public SecureString Password { get; set; }
    }
}
