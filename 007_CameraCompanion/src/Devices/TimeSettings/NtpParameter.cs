/*
 * Bundles a required device, its product type and an optional custom NTP server; the server counts
 * as set only when it contains non-whitespace text.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;
using System;

namespace CameraCompanion.Devices.TimeSettings
{
    public class NtpParameter
    {
        private readonly string customNtpServer;

        public NtpParameter(Device device, ProductType productType, string customNtpServer = null)
        {
            Parameter.RequiresNotNull(device);
            this.customNtpServer = customNtpServer;

            Device = device;
            ProductType = productType;
        }

        public Device Device { get; }
        public ProductType ProductType { get; }

        /// <summary>
        /// The out value is always the stored text, even on false. For example, "  " yields
        /// customServer "  " and returns false.
        /// </summary>
        public bool TryGetCustomNtpServer(out string customServer)
        {
            customServer = customNtpServer;
            return !String.IsNullOrWhiteSpace(customServer);
        }
    }
}
