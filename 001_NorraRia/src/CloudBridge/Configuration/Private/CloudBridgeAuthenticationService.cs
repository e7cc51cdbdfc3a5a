/*
 * Supplies the one credential the cloud bridge process is started with, together with the matching
 * Basic Authorization header. When the password store holds a password, the credential is root
 * with that password; otherwise it is acc with a newly generated GUID. Each value is computed on
 * first use and cached for the lifetime of the single instance, so the process arguments and the
 * header always agree.
 */
namespace NorraRia.CloudBridge.Configuration.Private {

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Text;

    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal class CloudBridgeAuthenticationService : ICloudBridgeAuthenticationService, ICloudBridgeCredentialsService
    {
        private const string ExternalPasswordUsername = "root";

        private const string BasicAuthenticationScheme = "Basic";

        private const string AuthorizationHeader = "Authorization";

        private const string BasicAuthenticationUsername = "acc";

        private const string AuthenticationStringFormat = "{0}:{1}";
        private const string AuthorizationHeaderFormat = "{0} {1}";

        private readonly ICloudBridgePasswordStore cloudBridgePasswordStore;

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode is thread-safe, so concurrent first callers still get
        /// one credential and one GUID.
        /// </summary>
        private readonly Lazy<NetworkCredential> networkCredentialsLazy;

        private readonly Lazy<KeyValuePair<string, string>> authenticationHeaderLazy;

        private readonly Lazy<bool> useExternalPasswordLazy;

        public CloudBridgeAuthenticationService(ICloudBridgePasswordStore cloudBridgePasswordStore) {
            this.cloudBridgePasswordStore = cloudBridgePasswordStore;

            networkCredentialsLazy = new Lazy<NetworkCredential>(GetCredentials);
            authenticationHeaderLazy = new Lazy<KeyValuePair<string, string>>(GetAuthenticationHeader);
            useExternalPasswordLazy = new Lazy<bool>(() => this.cloudBridgePasswordStore.Password != null);
        }

        /// <summary>
        /// Pairs the current credential's account name with its password.
        /// </summary>
        public string AuthenticationString =>
            string.Format(CultureInfo.InvariantCulture, AuthenticationStringFormat, this.Credential.UserName, this.Credential.Password);

        public NetworkCredential Credential => this.networkCredentialsLazy.Value;

        public bool IsUsingExternalCredentials => this.useExternalPasswordLazy.Value;

        public KeyValuePair<string, string> AuthenticationHeader => this.authenticationHeaderLazy.Value;

        private NetworkCredential GetCredentials() {
            if (this.cloudBridgePasswordStore.Password == null) {
                // The GUID is made once per instance; because the result is cached, it stays fixed
                // until the service is recreated.
                Guid guid = Guid.NewGuid();
                return new NetworkCredential(BasicAuthenticationUsername, guid.ToString());
            }

            return new NetworkCredential(ExternalPasswordUsername, this.cloudBridgePasswordStore.Password);
        }

        /// <summary>
        /// Example: with no stored password, the string is acc: followed by a 36-character GUID.
        /// That is 40 ASCII bytes, which Base64 turns into 56 characters, and the header value is
        /// Basic plus that text.
        /// </summary>
        private KeyValuePair<string, string> GetAuthenticationHeader() {
            string base64AuthenticationString = Convert.ToBase64String(
                Encoding.ASCII.GetBytes(this.AuthenticationString));

            return new KeyValuePair<string, string>(
                AuthorizationHeader,
                string.Format(CultureInfo.InvariantCulture, AuthorizationHeaderFormat, BasicAuthenticationScheme, base64AuthenticationString));
        }
    }
}
