using CameraCompanion.NorraRia.Communication;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Wrappers.Connect.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras;
using CameraCompanion.Configuration;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using System.Linq;
using CameraCompanion.Common.Service;
using System.Collections.Immutable;
using Common.Extensions;
using CameraCompanion.Devices;
using Common;

namespace CameraCompanion.NorraRia.Devices
{
    internal interface INorraRiaDeviceRemover
    {
        Task<bool> RemoveAllDevicesInSiteAsync(string folderId, CancellationToken ct);

        Task<bool> RemoveDeviceAndAgentAsync(SerialNumber serialNumber, string agentId, CancellationToken ct);
    }
}
