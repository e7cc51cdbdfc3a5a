/*
 * Picks a local HTTP address for the cloud bridge. It first asks the port service for an unused
 * TCP port between 55000 and 58000; when none is reported it falls back to a port from the random
 * source with the same bounds. Either way it logs which path was taken, and the result always has
 * the http scheme and host localhost.
 */
using System;
using NorraRia.Common;
using NorraRia.Common.Net;
using Telvonex.Core.Logging;

namespace NorraRia.CloudBridge.Private
{
    internal class CloudBridgeAddressGenerator : ICloudBridgeAddressGenerator
    {
        #region Constants

        private const int PortRangeStart = 55000;
        private const int PortRangeEnd = 58000;
        private const string LocalhostString = "localhost";

        #endregion Constants

        #region Private Fields

        private readonly IRandomWrapper randomWrapper;
        private readonly IUnusedTcpPortService unusedTcpPortService;

        #endregion Private Fields

        #region Public Constructors

        public CloudBridgeAddressGenerator(IRandomWrapper randomWrapper, IUnusedTcpPortService unusedTcpPortService)
        {
            this.randomWrapper = randomWrapper;
            this.unusedTcpPortService = unusedTcpPortService;
        }

        #endregion Public Constructors

        #region ICloudBridgeAddressGenerator implementation

        public Uri GenerateCloudBridgeAddress()
        {
            // Example: if the service reports port 55012, the result is an http URI for localhost
            // on port 55012.
            if (!unusedTcpPortService.TryGetUnusedTcpPort(PortRangeStart, PortRangeEnd, out var port))
            {
                // Fallback when no free port was reported; this value comes only from the random
                // source and gets no further check.
                port = randomWrapper.Next(PortRangeStart, PortRangeEnd);
                Log.Warn($"Could not retrieve any available port. Using random port {port}");
            }
            else
            {
                Log.Info($"Cloud bridge will use unused port {port}");
            }

            return new UriBuilder(Uri.UriSchemeHttp, LocalhostString, port).Uri;
        }

        #endregion ICloudBridgeAddressGenerator implementation
    }
}
