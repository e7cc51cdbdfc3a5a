/*
 * Builds a DeviceInfo from a device parameter response. RequestParameters names what to fetch;
 * ParseValue requires a model name, hands the multi-port check and the video source count to the
 * injected IVapixParametersParser, and hands the product type text to ProductTypeParser. A missing
 * model name throws VapixException, so nothing is built from such a response.
 */
#pragma warning disable IDE0060 // Temp hack to remove unused compiler warning IDE0060.
namespace CameraCompanion.Devices.Cache.Private;

using System.Collections.Generic;
using System.Collections.Specialized;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Parameters.Properties;
using Devices.ProductInfo;
using Parameters;
using CameraCompanion.Configuration.Caching;
using Image = Telvonex.Vapix.Parameters.Image;
using System = Telvonex.Vapix.Parameters.Properties.System;

#nullable enable

internal class DeviceInfoParser : IDeviceParameterParser<DeviceInfo>
{
    /// <summary>
    /// Used only when the injected parser returns no video source count.
    /// </summary>
    private const int DefaultNumberOfVideoSources = 1;

    private static readonly string[] RequestParametersInternal =
    {
        Firmware.Version,
        Brand.ProdShortName,
        ImageSource.I(0).CameraTiltOrientation,
        Image.I_All.Enabled,
        ImageSource.NbrOfSources,
        System.HardwareID,
        Brand.ProdType,
        // VideoOutputType is only valid for TELVONEX M30 cameras. Other cameras does not return a
        // value and will therefore not be involved when parsing for MultiPort enabled devices
        VideoOutputControl.OutputType,
        VideoOutputControl.VideoOutputControl,
        System.Architecture,
        System.Soc
    };

    private readonly IVapixParametersParser vapixParametersParser;

    public DeviceInfoParser(IVapixParametersParser vapixParametersParser)
    {
        this.vapixParametersParser = vapixParametersParser;
    }

    public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

    public DeviceInfo ParseValue(NameValueCollection parameterResponse)
    {
        var modelName = parameterResponse[Brand.ProdShortName];
        // Both a missing key (null) and an empty value are rejected before any other parameter is
        // read.
        if (modelName is null || modelName.IsEmpty())
        {
            throw new VapixException($"ModelName (Brand.ProdShortName) parameter is null or empty");
        }

        var isMultiplePortDevice = vapixParametersParser.IsMultiplePortDevice(parameterResponse);
        // Left null when the response has no HardwareID key; it is passed on as is.
        var hardwareId = parameterResponse[System.HardwareID];
        var videoSourceCount = vapixParametersParser.GetVideoSourceCount(parameterResponse);

        var productType = ParseProductType(parameterResponse);

        // The count falls back on the default: a null count gives 1 source, while 4 stays 4.
        return new DeviceInfo(
            modelName,
            isMultiplePortDevice,
            videoSourceCount ?? DefaultNumberOfVideoSources,
            hardwareId,
            productType
            );
    }

    private static ProductType ParseProductType(NameValueCollection parameterResponse)
    {
        // The ProdType value is null if the key is absent and is passed straight to
        // ProductTypeParser.
        return ProductTypeParser.Parse(parameterResponse[Brand.ProdType]);
    }
}
