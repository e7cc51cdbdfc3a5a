// Stand-in for the maker's Vapix API (Telvonex.Vapix.BasicDeviceInformation): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.BasicDeviceInformation
{
    public class BasicDeviceInformationProperties
    {
        public string Architecture { get; set; }

        public string Brand { get; set; }

        public string BuildDate { get; set; }

        public string FirmwareVersion { get; set; }

        public string HardwareId { get; set; }

        public string ProductFullName { get; set; }

        public string ProductNumber { get; set; }

        public string ProductShortName { get; set; }

        public string ProductType { get; set; }

        public string ProductVariant { get; set; }

        public string SerialNumber { get; set; }

        public string SystemOnChip { get; set; }

        public string SystemOnChipSerialNumber { get; set; }

        public Uri WebUrl { get; set; }
    }

    public interface IBasicDeviceInformationClient
    {
        Task<BasicDeviceInformationProperties> GetAllPropertiesAsync(VapixDevice device, CancellationToken ct);
    }

    internal class BasicDeviceInformationClient : IBasicDeviceInformationClient
    {
        public Task<BasicDeviceInformationProperties> GetAllPropertiesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                // The device answers from the parameters it keeps.
                string P(string name) => state.Parameters.TryGetValue(name, out var value) ? value : null;
                var webUrl = P("Brand.WebURL");
                return Task.FromResult(new BasicDeviceInformationProperties
                {
                    Architecture = P("Properties.System.Architecture"),
                    Brand = P("Brand.Brand"),
                    BuildDate = P("Properties.Firmware.BuildDate"),
                    FirmwareVersion = P("Properties.Firmware.Version"),
                    HardwareId = P("Properties.System.HardwareID"),
                    ProductFullName = P("Brand.ProdFullName"),
                    ProductNumber = P("Brand.ProdNbr"),
                    ProductShortName = P("Brand.ProdShortName"),
                    ProductType = P("Brand.ProdType"),
                    ProductVariant = P("Brand.ProdVariant"),
                    SerialNumber = P("Properties.System.SerialNumber"),
                    SystemOnChip = P("Properties.System.Soc"),
                    SystemOnChipSerialNumber = P("Properties.System.SocSerialNumber"),
                    WebUrl = webUrl != null && Uri.TryCreate(webUrl, UriKind.Absolute, out var uri) ? uri : null
                });
            }
        }
    }
}
