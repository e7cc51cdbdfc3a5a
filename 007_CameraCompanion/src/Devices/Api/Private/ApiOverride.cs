/*
 * Holds a fixed table of per-firmware, per-product exceptions. Each one forces an API to count as
 * present or absent, whatever the device reports.
 */
using System;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Api.Private
{
    internal static class ApiOverride
    {
        private static readonly (string Id, string Firmware, ProductType ProductType, bool HasApi)[] Overrides =
        {
            ("disk-management", "9.40", ProductType.PritaRo, false),
        };

        public static bool ShouldBeOverridden(string apiKey, string firmware, ProductType productType, out bool hasApi)
        {
            var @override = Overrides.FirstOrDefault(o =>
            {
                return apiKey == o.Id && productType == o.ProductType &&
                       firmware.StartsWith(o.Firmware, StringComparison.OrdinalIgnoreCase);
            });
            // FirstOrDefault yields an all-default tuple when nothing matches, so that shape means
            // no override. For example, disk-management on PritaRo firmware 9.40.2 matches by
            // prefix and returns true with hasApi false.
            if (@override.Id == null && @override.Firmware == null && @override.ProductType == default &&
                @override.HasApi == false)
            {
                hasApi = false;
                return false;
            }

            hasApi = @override.HasApi;
            return true;
        }
    }
}
