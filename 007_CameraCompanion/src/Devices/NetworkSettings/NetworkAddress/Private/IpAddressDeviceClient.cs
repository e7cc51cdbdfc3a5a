/*
 * Queries and changes a device's IPv6 and link-local addressing through device parameters, read
 * and written by the parameter client wrapper, and hands address parsing to the injected parser.
 * Each method checks the device for null first. Failure handling differs by method: the IPv6
 * storage checks and the enable call log a VapixException and return a neutral result. The subnet
 * mask lookup logs and rethrows. The two address lookups return an empty string on an HTTP timeout
 * but rethrow other VapixExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Net.ParamParsers;
using CameraCompanion.Wrappers.Vapix.Param;
using Telvonex.Vapix;
using Network = Telvonex.Vapix.Parameters.Network;
using Telvonex.Vapix.Parameters.Properties;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private
{
    internal class IpAddressDeviceClient : IIpAddressDeviceClient
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IParamAddressParser paramAddressParser;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public IpAddressDeviceClient(
            IParamClientWrapper paramClientWrapper,
            IParamAddressParser paramAddressParser,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.paramAddressParser = paramAddressParser;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<bool> IsIpv6StorageSupportedAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                // A VapixException is logged and gives false, the same result as a device whose
                // network share IPv6 flag is missing or not "yes".
                var response = await paramClientWrapper.GetParametersAsync(device, IpAddressDeviceClientConstants.IsIpv6SupportedParameters, ct);
                return IsIpv6NetworkShareSupported(response);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to check if IPv6 storage is supported on {device}. {e}.");
                return false;
            }
        }

        public async Task<Ipv6Status> GetIpv6StatusAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                var parameters = await paramClientWrapper.GetParametersAsync(device, IpAddressDeviceClientConstants.Ipv6StatusParameters, ct);
                // Maps the IPv6 enabled parameter: "yes" or "no", compared with EqualsIgnoreCase,
                // give the two supported states. A missing value or any other text gives
                // NotSupported, and Unknown is returned only after a VapixException.
                var ipv6Enabled = parameters[Network.IPv6.Enabled];

                if (ipv6Enabled != null && ipv6Enabled.EqualsIgnoreCase("yes"))
                {
                    return Ipv6Status.SupportedAndEnabled;
                }

                if (ipv6Enabled != null && ipv6Enabled.EqualsIgnoreCase("no"))
                {
                    return Ipv6Status.SupportedAndDisabled;
                }

                return Ipv6Status.NotSupported;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to check the IPv6 storage status on {device}. {e}.");
            }

            return Ipv6Status.Unknown;
        }

        public async Task<bool> EnableIpv6StorageAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                // Logged before the write, so the attempt is recorded even when the write fails.
                Log.Info($"Enabling IPv6 on {device}.");

                // Returns true once the write completes without a VapixException; the new value is
                // not read back.
                await paramClientWrapper.SetParametersAsync(device, IpAddressDeviceClientConstants.EnableIpv6Parameters, ct);
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Unable to enable IPv6 storage on {device}. {e}.");
            }

            return false;
        }

        public async Task<string> GetSubnetMaskForIpAddressAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                var response = await paramClientWrapper.GetParametersAsync(device, IpAddressDeviceClientConstants.GetIpv4SubnetMaskParameters, ct);

                // Parsing uses both the converted device's address and the parameter response.
                var camera = toVapixDeviceConverter.ToVapixDevice(device);
                var subnetMask = paramAddressParser.ParseSubnetMask(camera.Address, response);

                Log.Info($"Retrieved subnet information from {device}. Subnet: {subnetMask}.");
                return subnetMask;
            }
            catch (VapixException e)
            {
                // Unlike the IPv6 checks, this failure is rethrown after logging, so callers must
                // handle the VapixException.
                Log.Warn($"Failed to retrieve IPv4 subnet for device {device}. {e}.");
                throw;
            }
        }

        public async Task<string> GetIpv6AddressAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                // Passes IpAddressDeviceClientConstants.IpAddressRequestTimeout to the read. The
                // HttpTimeoutException catch is checked before the general VapixException one, so
                // a timeout yields an empty string while other failures propagate.
                var response = await paramClientWrapper
                    .GetParametersAsync(
                        device,
                        IpAddressDeviceClientConstants.GetIpv6AddressParameters,
                        ct,
                        IpAddressDeviceClientConstants.IpAddressRequestTimeout);

                var camera = toVapixDeviceConverter.ToVapixDevice(device);
                
                return paramAddressParser.ParseIpv6Address(camera.Address, response);
            }
            catch (HttpTimeoutException e)
            {
                Log.Warn($"Get IPv6 link local address request on {device}, timed out. {e}.");
                return string.Empty;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to retrieve IPv6 Link Local Address. {e}.");
                throw;
            }
        }

        public async Task<string> GetIpv4LinkLocalAddressAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                var response = await paramClientWrapper
                    .GetParametersAsync(device, new List<string> { Network.ZeroConf.IPAddress }, ct, IpAddressDeviceClientConstants.IpAddressRequestTimeout);

                // Keeps the text before the first '/', so a value of "A/16" gives "A". A missing
                // parameter gives an empty string, the same result as a timeout.
                var subnet = response[Network.ZeroConf.IPAddress]?.Split('/').FirstOrDefault() ?? string.Empty;

                Log.Info($"Retrieved IPv4 link local address from {device}. LLv4: '{subnet}'");
                return subnet;
            }
            catch (HttpTimeoutException e)
            {
                Log.Warn($"Get IPv4 link local address request on {device}, timed out. {e}.");
                return string.Empty;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to retrieve IPv4 Link Local Address. {e}.");
                throw;
            }
        }

        /// <summary>
        /// Reads the network share IPv6 flag: a missing value gives false, and otherwise the value
        /// must match "yes" through EqualsIgnoreCase.
        /// </summary>
        private static bool IsIpv6NetworkShareSupported(System.Collections.Specialized.NameValueCollection response)
        {
            var ipv6IsSupported = response[NetworkShare.IPV6];
            if (ipv6IsSupported == null)
            {
                return false;
            }

            return ipv6IsSupported.EqualsIgnoreCase("yes");
        }
    }
}
