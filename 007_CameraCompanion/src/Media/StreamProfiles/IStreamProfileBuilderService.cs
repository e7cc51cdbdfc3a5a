/*
 * Builds stream profiles: the default ones still missing for the given parameters, and a profile
 * updated with product-specific parameters.
 */
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Wrappers.Vapix.Param;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix;

namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// Implemented by StreamProfileBuilderService.
    /// </summary>
    internal interface IStreamProfileBuilderService
    {
        /// <summary>
        /// Returns only the defaults that are missing, as an immutable list, and can be cancelled.
        /// </summary>
        Task<IImmutableList<StreamProfile>> BuildMissingDefaultStreamProfilesAsync(StreamProfileParameters streamProfileParameters, CancellationToken ct);

        /// <summary>
        /// Takes the product type reported on the device and a second product type, with the serial
        /// number as a plain string; it takes no cancellation token.
        /// </summary>
        Task<StreamProfile> UpdateProfileWithProductSpecificParametersAsync(string cameraSerialNumber, ProductType onDeviceProductType, ProductType productType, StreamProfile streamProfile);
    }
}
