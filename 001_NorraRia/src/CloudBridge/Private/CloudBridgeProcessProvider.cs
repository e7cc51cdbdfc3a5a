/*
 * Prepares the cloud bridge process. It generates an address and stores it so the request builder
 * and the long-polling client can reach the process. It then builds start info that passes the
 * shared credential and the port on the command line. The process is set to run without a window,
 * with standard output and error redirected, and the wrapper is returned to the caller.
 */
namespace NorraRia.CloudBridge.Private {

    using System;
    using System.Diagnostics;
    using System.Text;

    using NorraRia.CloudBridge.Configuration;
    using NorraRia.ProcessHelper;

    using Telvonex.Core.Logging;

    using static Telvonex.Core.Text.Txt;

    internal class CloudBridgeProcessProvider : ICloudBridgeProcessProvider {

        private readonly ICloudBridgeAddressStore cloudBridgeAddressStore;
        private readonly ICloudBridgeAuthenticationService cloudBridgeAuthenticationService;
        private readonly Func<ProcessStartInfo, IProcessWrapper> processWrapperProvider;
        private readonly ICloudBridgeAddressGenerator cloudBridgeAddressGenerator;
        private readonly ICloudBridgeExecutableProvider executableProvider;

        public CloudBridgeProcessProvider(ICloudBridgeAddressStore cloudBridgeAddressStore, ICloudBridgeAuthenticationService cloudBridgeAuthenticationService, Func<ProcessStartInfo, IProcessWrapper> processWrapperProvider, ICloudBridgeAddressGenerator cloudBridgeAddressGenerator, ICloudBridgeExecutableProvider executableProvider) {
            this.cloudBridgeAddressStore = cloudBridgeAddressStore;
            this.cloudBridgeAuthenticationService = cloudBridgeAuthenticationService;
            this.processWrapperProvider = processWrapperProvider;
            this.cloudBridgeAddressGenerator = cloudBridgeAddressGenerator;
            this.executableProvider = executableProvider;
        }

        public IProcessWrapper Create() {

            Uri cloudBridgeAddress = this.cloudBridgeAddressGenerator.GenerateCloudBridgeAddress();

            // The address is stored before the wrapper is created, so later requests resolve to
            // the same port the process is told to listen on.
            this.cloudBridgeAddressStore.Set(cloudBridgeAddress);

            IProcessWrapper processWrapper = this.processWrapperProvider(CreateProcessInfo(cloudBridgeAddress));

            Log.Info($"CloudBridge: Starting P2P proxy on address {cloudBridgeAddress.Host}:{cloudBridgeAddress.Port}.");

            return processWrapper;
        }

        private ProcessStartInfo CreateProcessInfo(Uri cloudBridgeAddress) {

            string authenticationString = this.cloudBridgeAuthenticationService.AuthenticationString;

            var processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = this.executableProvider.FilePath;
            // The credential string goes through QuoteArgument because a password may hold spaces
            // or quotes. The port is taken from the generated address.
            processStartInfo.Arguments = I($"-credentials {QuoteArgument(authenticationString)} -port {cloudBridgeAddress.Port}");
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;
            // Redirecting either stream requires UseShellExecute to be false.
            processStartInfo.RedirectStandardError = true;
            processStartInfo.RedirectStandardOutput = true;

            return processStartInfo;
        }

        /// <summary>
        /// Quotes one argument using the Windows rule that backslashes are literal except before a
        /// double quote. There, 2n backslashes yield n, and an escaped quote needs 2n+1.
        /// </summary>
        private static string QuoteArgument(string value) {
            // Values with no space, tab or quote are returned unchanged, since backslashes alone
            // need no escaping.
            if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ' ', '\t', '"' }) < 0) {
                return value;
            }

            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value) {
                if (c == '\\') {
                    backslashes++;
                    continue;
                }

                // Example: the value x"y comes out as "x\"y". The value a\b c comes out as "a\b c"
                // with its backslash kept as is, because that backslash precedes no quote.
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }

            // Trailing backslashes are doubled so they do not escape the closing quote. For
            // example, a b\ becomes "a b\\".
            return builder.Append('\\', backslashes * 2).Append('"').ToString();
        }
    }
}
