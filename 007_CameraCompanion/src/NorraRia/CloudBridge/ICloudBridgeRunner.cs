using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.CloudBridge;
using NorraRia.Common.Delay;
using NorraRia.ProcessHelper;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CameraCompanion.Properties;
using CameraCompanion.Session;
using CameraCompanion.Telemetry;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeRunner
    {
        Task RunAsync(CancellationToken outerToken);
    }
}
