/*
 * Pushes a new friendly name to a physical device so that its mDNS-SD/Bonjour and UPnP/SSDP
 * announcements match it. TryUpdateAsync first tries the dedicated mdnssd and upnp APIs, each only
 * if apiService reports it available. It then uses param.cgi for whichever of the two was not set.
 * Each step catches only VapixException, logs it and reports false, so one failing protocol does
 * not stop the others.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.MulticastDnsServiceDiscovery;
using static Telvonex.Vapix.Parameters.Network;
using Telvonex.Vapix.UPnP;
using CameraCompanion.Devices.Api;
using CameraCompanion.Wrappers.Vapix.MulticastDnsServiceDiscovery;
using CameraCompanion.Wrappers.Vapix.Param;
using CameraCompanion.Wrappers.Vapix.UPnP;
using Common;
using VapixException = Telvonex.Vapix.VapixException;

namespace CameraCompanion.Devices.Name.Private
{
    internal class DeviceFriendlyNameService : IDeviceFriendlyNameService
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IApiService apiService;
        private readonly IMdnssdClientWrapper mdnssdClientWrapper;
        private readonly IUPnPClientWrapper uPnPClientWrapper;

        public DeviceFriendlyNameService(IApiService apiService,
                                         IMdnssdClientWrapper mdnssdClientWrapper,
                                         IUPnPClientWrapper uPnPClientWrapper,
                                         IParamClientWrapper paramClientWrapper)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.apiService = apiService;
            this.mdnssdClientWrapper = mdnssdClientWrapper;
            this.uPnPClientWrapper = uPnPClientWrapper;
        }

        /// <summary>
        /// Returns true when both dedicated APIs succeed, and otherwise the result of the param.cgi
        /// fallback, so false means the fallback itself threw a VapixException. Null or whitespace
        /// serial numbers and names are rejected before any device call.
        /// </summary>
        public async Task<bool> TryUpdateAsync(SerialNumber serialNumber, string newName, CancellationToken ct)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();
            newName.RequiresNotNullOrWhiteSpace();

            var device = new Device(serialNumber);

            // The two calls run one after another, and the second runs even if the first fails,
            // because each outcome decides what the fallback must still set.
            var bonjourHandled = await CallMdnssdApiAsync(newName, device, ct);
            var ssdpHandled = await CallUpnpApiAsync(newName, device, ct);

            if (bonjourHandled && ssdpHandled)
            {
                return true;
            }

            // For example, if mdnssd succeeds but upnp is unavailable, bonjourHandled is true and
            // ssdpHandled is false, so param.cgi is sent only the UPnP friendly name.
            return await CallParamCgiAsync(newName, device, bonjourHandled, ssdpHandled, ct);
        }

        private async Task<bool> CallMdnssdApiAsync(string newName, Device device, CancellationToken ct)
        {
            try
            {
                if (await apiService.IsApiAvailableAsync(device, "mdnssd", ct))
                {
                    // The configuration sent carries Enabled = true as well as the name, not just
                    // the name.
                    var c = new MdnssdConfiguration
                    {
                        Enabled = true,
                        FriendlyName = newName
                    };

                    await mdnssdClientWrapper.SetMdnssdConfigurationAsync(device, c, ct);
                    Log.Info($"Set device mDNS-SD/Bonjour friendly name: {newName} using mdnssd API on device: {device.SerialNumber}");
                    return true;
                }

                // An unavailable API is not an error: false here only tells the caller to fall
                // back to param.cgi.
                Log.Info($"mDNS-SD API not available on device: {device.SerialNumber}");
                return false;
            }
            catch (VapixException ex)
            {
                Log.Warn($"Could not set device mDNS-SD/Bonjour friendly name: {newName} using mdnssd API on device: {device.SerialNumber}. Exception: {ex}");
                return false;
            }
        }

        private async Task<bool> CallUpnpApiAsync(string newName, Device device, CancellationToken ct)
        {
            try
            {
                if (await apiService.IsApiAvailableAsync(device, "upnp", ct))
                {
                    var c = new UPnPConfiguration
                    {
                        FriendlyName = newName
                    };

                    await uPnPClientWrapper.SetUPnPConfigurationAsync(device, c, ct);
                    Log.Info($"Set device UPnP/SSDP friendly name: {newName} using upnp API on device: {device.SerialNumber}");
                    return true;
                }

                Log.Info($"UPnP API not available on device: {device.SerialNumber}");
                return false;
            }
            catch (VapixException ex)
            {
                Log.Warn($"Could not set device UPnP/SSDP friendly name: {newName} using upnp API on device: {device.SerialNumber}. Exception: {ex}");
                return false;
            }
        }

        private async Task<bool> CallParamCgiAsync(string newName, Device device, bool bonjourHandled, bool ssdpHandled, CancellationToken ct)
        {
            try
            {
                // A negative availability check only logs; the parameter call is still attempted,
                // and any VapixException is handled below.
                if (!await apiService.IsApiAvailableAsync(device, "param-cgi", ct))
                {
                    Log.Info($"Param cgi not available on device: {device.SerialNumber} - optimistically trying to make the call anyway.");
                }

                var parameters = new NameValueCollection();

                // Only the protocols the dedicated APIs did not handle are added, so a name
                // already set through mdnssd or upnp is not written a second time.
                if (!bonjourHandled)
                {
                    parameters.Add(Bonjour.FriendlyName, newName);
                }

                if (!ssdpHandled)
                {
                    parameters.Add(UPnP.FriendlyName, newName);
                }

                // With both flags true the collection is empty and no request is made;
                // TryUpdateAsync never reaches this with both true because it returns early.
                if (parameters.Count > 0)
                {
                    await paramClientWrapper.TrySetParametersAsync(device, parameters, ct);
                    Log.Info($"Set device UPnP/SSDP friendly name: {newName} using param.cgi on device: {device.SerialNumber}");
                }

                // True is returned once the call completes without a VapixException, including
                // when param.cgi was reported unavailable.
                return true;
            }
            catch (VapixException ex)
            {
                Log.Warn($"Could not set device Bonjour/UPnP friendly name to: {newName} using param.cgi on device: {device.SerialNumber}. Exception: {ex}");
                return false;
            }
        }
    }
}
