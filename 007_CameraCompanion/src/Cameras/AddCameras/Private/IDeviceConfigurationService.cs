/*
 * Declares one asynchronous, cancellable lookup that yields an AddDeviceInfo for a device. The
 * device is found by its serial number and reached with the given network credentials.
 */
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders;
using CameraCompanion.Cameras.TiltOrientations.Private;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Service;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Parameters;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Connect.Firmware;
using CameraCompanion.Wrappers.Vapix.Aca;
using CameraCompanion.Wrappers.Vapix.ActionRules;
using CameraCompanion.Wrappers.Vapix.Disks;
using CameraCompanion.Wrappers.Vapix.Param;
using CameraCompanion.Wrappers.Vapix.Shares;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Firmware;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Param;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Shares;
using Telvonex.Vapix.TelvonexCameraAssistant;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Implemented by DeviceConfigurationService.
    /// </summary>
    internal interface IDeviceConfigurationService
    {
        /// <summary>
        /// Unlike IAddDeviceInfoRetriever.GetAsync, this call takes no ProductType. The signature
        /// has no nullable context, so it does not say whether a failed lookup returns null or
        /// throws, despite the Try prefix; callers should handle both.
        /// </summary>
        Task<AddDeviceInfo> TryGetDeviceConfigurationAsync(SerialNumber serialNumber, NetworkCredential credentials, CancellationToken ct);
    }
}
