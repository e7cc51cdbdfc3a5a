/*
 * Exposes two web page addresses, settings and maintenance, as URIs.
 */
using System;
using Telvonex.Vapix.Communication;

namespace CameraCompanion.Devices.Webpage
{
    public interface IDeviceWebpageService
    {
        Uri SettingsUri { get; }
        Uri MaintenanceUri { get; }
    }
}
