/*
 * Groups the inputs DeviceWebpageService needs to build a device's web page addresses: connection
 * details, product type and optional ACA info. ConnectionInfo is passed to RequiresNotNull before
 * it is stored, while AcaInfo may be null.
 */
#nullable enable

using Telvonex.Core.Contracts;
using Telvonex.Vapix.TelvonexCameraAssistant;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Webpage;

public class DeviceWebpageServiceParameters
{
    public ConnectionInfo ConnectionInfo { get; }
    public ProductType ProductType { get; }
    public AcaInfo? AcaInfo { get; }

    public DeviceWebpageServiceParameters(
        ConnectionInfo connectionInfo,
        ProductType productType,
        AcaInfo? acaInfo
        )
    {
        connectionInfo.RequiresNotNull();

        ConnectionInfo = connectionInfo;
        ProductType = productType;
        AcaInfo = acaInfo;
    }
}
