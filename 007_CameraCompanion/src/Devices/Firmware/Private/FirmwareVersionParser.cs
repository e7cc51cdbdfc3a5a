/*
 * Reads a device's firmware version from a parameter response: RequestParameters names the single
 * firmware version property to ask for, and ParseValue returns that entry's value from the
 * response.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Configuration.Caching;
    using Telvonex.Vapix.Parameters;
    using Properties = Telvonex.Vapix.Parameters.Properties;

    internal class FirmwareVersionParser : IDeviceParameterParser<string>
    {
        private static readonly IReadOnlyList<string> RequestParametersInternal = new[]
        {
            Properties.Firmware.Version,
        };

        public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

        public string ParseValue(NameValueCollection parameterResponse)
        {
            // The NameValueCollection indexer returns null when the key is absent from the
            // response.
            return parameterResponse[Properties.Firmware.Version];
        }
    }
}
