using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.ProductInfo;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IStreamProfileBuilderService
    {
        Task<IImmutableList<StreamProfile>> BuildMissingDefaultStreamProfilesAsync(StreamProfileParameters streamProfileParameters, CancellationToken ct);

        Task<StreamProfile> UpdateProfileWithProductSpecificParametersAsync(string cameraSerialNumber, ProductType onDeviceProductType, ProductType productType, StreamProfile streamProfile);
    }
}
