using System;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Mediator providing event <see cref="BonjourDeviceDiscovered"/> for
    /// NVR stations in multicast addresses to discover found directive
    /// devices by Bonjour in Unicast.
    /// </summary>
    public interface IDiscoveryMediator
    {
        /// <summary>
        /// Event to receive <see cref="DiscoveredDevice"/> found on Bonjour.
        /// </summary>
        IObservable<DiscoveredDevice> BonjourDeviceDiscovered { get; }

        /// <summary>
        /// Trigger <see cref="BonjourDeviceDiscovered"/> event.
        /// </summary>
        /// <param name="discoveredDevice"><see cref="DiscoveredDevice"/> found on Bonjour.</param>
        void OnDiscoveredBonjourDevice(DiscoveredDevice discoveredDevice);
    }
}
