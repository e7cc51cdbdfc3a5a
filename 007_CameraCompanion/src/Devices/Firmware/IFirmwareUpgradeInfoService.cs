/*
 * Firmware upgrade info: a current check state, an int stream about available upgrades, an async
 * list of upgradable devices, and Start. It is IDisposable, so it must be disposed.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Devices.Firmware.Private;

namespace CameraCompanion.Devices.Firmware
{
    internal interface IFirmwareUpgradeInfoService : IDisposable
    {
        FirmwareUpgradeCheckState FirmwareUpgradeCheckState { get; }

        IObservable<int> AvailableFirmwareUpgradeChanged { get; }

        Task<IImmutableList<FirmwareUpgradeDevice>> GetDevicesWithAvailableUpgradesAsync();

        void Start();
    }
}
