using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Common.Extensions;
using Common.Settings;

namespace CameraCompanion.NorraRia.Standalone
{
    internal interface IStandaloneDeviceService
    {
        bool RunsInStandaloneMode { get; }

        IReadOnlyList<NorraRiaDeviceInfo> GetStandaloneDevices();
    }
}
