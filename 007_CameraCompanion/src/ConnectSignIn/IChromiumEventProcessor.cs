using System;
using System.Reactive.Subjects;
using Telvonex.Core.Logging;
using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CefSharp;
using Common.Telemetry;

namespace CameraCompanion.ConnectSignIn
{
    internal interface IChromiumEventProcessor : IDisposable
    {
        IObservable<ChromiumProcessorNotification> OnNotificationObservable { get; }

        void ProcessRedirectData(RedirectData data);

        void ProcessLoadCompletedData(LoadCompletedData data);
    }
}
