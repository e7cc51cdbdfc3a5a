/*
 * Turns a device parameter response into a DeviceCapabilities of five flags. RequestParameters
 * names the parameters to ask the device for, and ParseValue reads some of them from the returned
 * NameValueCollection, each flag computed by its own static helper. A key missing from the
 * response reads as null, so the equality checks on it give false.
 */
namespace CameraCompanion.Devices.Cache.Private;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Parameters.Properties;
using Telvonex.Vapix;
using CameraCompanion.Configuration.Caching;
using NetworkShare = Telvonex.Vapix.Parameters.Properties.NetworkShare;
using System = Telvonex.Vapix.Parameters.Properties.System;

internal class DeviceCapabilitiesParser : IDeviceParameterParser<DeviceCapabilities>
{
    /// <summary>
    /// A single static list, handed out unchanged through RequestParameters.
    /// </summary>
    private static readonly IReadOnlyList<string> RequestParametersInternal = new[]
    {
        EmbeddedDevelopment.Version,
        EmbeddedDevelopment.RuleEngine.MultiConfiguration,
        PIRSensor.Sensitivity,
        Sensor.PIR,
        LightControl.LightControl,
        NetworkShare.NetworkShare,
        ImageSource.NbrOfSources,
        Brand.ProdType,
        LocalStorage.LocalStorage,
        Motion.VMDLite,
        System.Architecture,
    };

    /// <summary>
    /// Light, local storage and network share compare against this case-sensitively with ==, while
    /// the PIR check ignores case, so "Yes" counts only for PIR.
    /// </summary>
    private const string Yes = "yes";


    public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

    public DeviceCapabilities ParseValue(NameValueCollection parameterResponse)
    {
        return new DeviceCapabilities(
            ParseApplicationSupport(parameterResponse),
            ParsePirSupport(parameterResponse),
            ParseLightSupport(parameterResponse),
            ParseLocalStorageSupport(parameterResponse),
            ParseNetworkStorageSupport(parameterResponse)
            );
    }

    private static bool ParseApplicationSupport(NameValueCollection parameters)
    {
        // True only when the value parses as a Version: "3.0" gives true, while a missing key
        // (null) or text such as "none" gives false.
        return Version.TryParse(parameters[EmbeddedDevelopment.Version], out _);
    }

    private static bool ParsePirSupport(NameValueCollection parameters)
    {
        // PIR counts as supported if a Sensitivity value is present at all, even an empty one, or
        // if Sensor.PIR equals "yes" in any letter case.
        return parameters[PIRSensor.Sensitivity] is not null
            || parameters[Sensor.PIR].EqualsIgnoreCase(Yes);
    }

    private static bool ParseLightSupport(NameValueCollection parameters)
    {
        // Exact match only; "Yes", "no" or a missing key all give false.
        return parameters[LightControl.LightControl] == Yes;
    }

    private static bool ParseLocalStorageSupport(NameValueCollection parameters)
    {
        return parameters[LocalStorage.LocalStorage] == Yes;
    }

    private static bool ParseNetworkStorageSupport(NameValueCollection parameters)
    {
        return parameters[NetworkShare.NetworkShare] == Yes;
    }
}
