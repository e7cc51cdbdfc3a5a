/*
 * Takes in redirect and load-completed data from the embedded Chromium browser and publishes
 * ChromiumProcessorNotification values on an observable; it is disposable.
 */
using System;
using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal interface IChromiumEventProcessor : IDisposable
    {
        IObservable<ChromiumProcessorNotification> OnNotificationObservable { get; }

        void ProcessRedirectData(RedirectData data);

        void ProcessLoadCompletedData(LoadCompletedData data);
    }
}
