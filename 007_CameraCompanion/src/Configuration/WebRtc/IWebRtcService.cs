using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.Common.Constants;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Chipset;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Sites;
using CameraCompanion.Settings;
using CameraCompanion.Telemetry;
using CameraCompanion.Wrappers.Connect.Private;
using CameraCompanion.Configuration.Private.WebRtc;
using CameraCompanion.Devices.DeviceConnection;
using Telvonex.Webrtc.Proxy;
using CameraCompanion.Configuration.WebRtc.Private;
using NorraRia;
using NorraRia.CloudBridge.Configuration;
using NorraRia.Common.Net;
using NorraRia.WebRtc;
using Common;
using Common.Settings;
using Common.Telemetry;

namespace CameraCompanion.Configuration.WebRtc
{
    /// <summary>
    /// Implemented by WebRtcService.
    /// </summary>
    internal interface IWebRtcService
    {
        Task<JobCompletionStatus> OnboardAsync(Site site, SerialNumber serialNumber, CancellationToken ct);

        Task<bool> PromptCanUseWebRtcCommunicationAsync(SerialNumber serialNumber);

        ConnectionInfo CreateConnection(SerialNumber serialNumber, string organizationId, CancellationToken stopProxyCt);

        Task<(Version Installed, Version Available)> GetInstalledAndAvailableVersionAsync(SerialNumber serialNumber, CancellationToken ct);

        Task<bool> IsWebRtcSupportedAsync(SerialNumber serialNumber);
    }
}
