/*
 * This is an immutable pair of a device serial number and product type, set once in the
 * constructor, for the restart-PoE view model.
 */
using Common;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Nvr.Poe;

internal sealed class RestartPoeViewModelParameters
{
    public RestartPoeViewModelParameters(SerialNumber serialNumber, ProductType productType)
    {
        SerialNumber = serialNumber;
        ProductType = productType;
    }

    public SerialNumber SerialNumber { get; }
    public ProductType ProductType { get; }
}
