/*
 * Relays Bonjour discovery results from whatever finds devices to whatever listens, through one Rx
 * subject held by a single-instance service.
 */
namespace CameraCompanion.SetupWizard.Discovery.Private
{
    using System;
    using System.Reactive.Subjects;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal class DiscoveryMediator : IDiscoveryMediator, IDisposable
    {
        #region Fields

        /// <summary>
        /// A plain Subject keeps no history, so a subscriber sees only devices pushed after it
        /// subscribed.
        /// </summary>
        private readonly Subject<DiscoveredDevice> bonjourDeviceSubject = new Subject<DiscoveredDevice>();

        #endregion

        #region Properties

        public IObservable<DiscoveredDevice> BonjourDeviceDiscovered
        {
            get { return this.bonjourDeviceSubject; }
        }

        #endregion

        #region IDiscoveryMediator members

        public void OnDiscoveredBonjourDevice(DiscoveredDevice discoveredDevice)
        {
            discoveredDevice.RequiresNotNull();

            // Delivers the device to every current subscriber in turn; once Dispose has run, the
            // subject throws here instead.
            this.bonjourDeviceSubject.OnNext(discoveredDevice);
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            this.bonjourDeviceSubject.Dispose();
        }

        #endregion
    }
}
