using NorraRia.CloudBridge;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.Telemetry;
using CameraCompanion.Wrappers.Squirrel;
using Common.FileSystem;
using Common.Telemetry;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using static CameraCompanion.Properties.Resources;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgePreparer
    {
        void PrepareCloudBridge();
    }
}
