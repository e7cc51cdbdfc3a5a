/*
 * Tells whether the program runs in standalone mode and lists the devices of that mode as a
 * read-only list of device info.
 */
using System.Collections.Generic;
using CameraCompanion.NorraRia.Devices;

namespace CameraCompanion.NorraRia.Standalone
{
    internal interface IStandaloneDeviceService
    {
        bool RunsInStandaloneMode { get; }

        IReadOnlyList<NorraRiaDeviceInfo> GetStandaloneDevices();
    }
}
