/*
 * A disposable CefSharp request handler that publishes redirects and completed loads as
 * observables, with settable callbacks for auth credentials and default-browser URIs.
 */
using System;
using CefSharp;

namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private
{
    internal interface ICustomRequestHandler: IRequestHandler, IDisposable
    {
        #region Properties

        IObservable<RedirectData> Redirect { get; }
        IObservable<LoadCompletedData> LoadCompleted { get; }
        Func<IAuthCallback, bool> GetAuthCredentialsHandler { get; set; }
        Func<Uri, bool> ShallOpenInDefaultBrowserHandler { get; set; }

        #endregion Properties
    }
}
