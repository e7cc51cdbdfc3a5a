using System;
using System.Reactive.Subjects;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Logging;
using CefSharp;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;

/// <summary>
/// Browser-wide request handler that turns per-resource events into observables. Subjects emit on
/// CEF threads, so subscribers must marshal to the UI thread themselves.
/// </summary>
internal class CustomRequestHandler: ICustomRequestHandler
    {
        private readonly Subject<RedirectData> redirectSubject = new();
        private readonly Subject<LoadCompletedData> loadCompletedSubject = new();
        
        public CustomRequestHandler()
        {
            // Default keeps every navigation in the embedded browser until a callback is bound.
            ShallOpenInDefaultBrowserHandler = url => false;
        }
        
        public IObservable<RedirectData> Redirect => redirectSubject;
        
        public IObservable<LoadCompletedData> LoadCompleted => loadCompletedSubject;

        public Func<IAuthCallback, bool> GetAuthCredentialsHandler { get; set; }
        
        public Func<Uri,bool> ShallOpenInDefaultBrowserHandler { get; set; }

        #region Implementation of IRequestHandler

        /// <summary>
        /// Called on the browser process UI thread before browser navigation. The
        /// navigationEntry parameter contains the previous entry that will be
        /// replaced by this navigation.
        /// </summary>
        /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
        /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
        /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
        /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
        /// <param name="userGesture">
        /// userGesture is true if requested by the user,
        /// false if browser initiated.
        /// </param>
        /// <param name="isRedirect">The is redirect.</param>
        /// <returns>
        /// To cancel navigation return true. Otherwise return false.
        /// </returns>
        public bool OnBeforeBrowse(
            IWebBrowser chromiumWebBrowser, 
            IBrowser browser,
            IFrame frame, 
            IRequest request, 
            bool userGesture, 
            bool isRedirect)
        {
            // Back and forward navigation is always cancelled, keeping the page under the app's
            // control.
            if (request.TransitionType.HasFlag(TransitionType.ForwardBackFlag))
            {
                Log.Debug("Ignoring browser back or forward action.");
                return true;
            }
            
            // Redirects are never diverted, so a redirect chain completes inside the embedded
            // browser. new Uri throws if request.Url is not absolute.
            if(!isRedirect && ShallOpenInDefaultBrowserHandler(new Uri(request.Url)))
            {
                CommonChromiumBehaviors.OpenInDefaultBrowser(request.Url);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when a document has been loaded in the browser.
        /// </summary>
        /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> representing the
        /// frame which isn't the main frame
        /// </param>
        public void OnDocumentAvailableInMainFrame(
            IWebBrowser chromiumWebBrowser, 
            IBrowser browser)
        {
        }

        /// <summary>
        /// Called on the UI thread before OnBeforePopup is called. A return value of
        /// true will cancel the loading of the popup. Otherwise return false to
        /// allow the popup to load normally. The <em>target_url</em> and
        /// <em>target_frame_name</em> values may not match what will eventually be loaded due to URL fixup being
        /// performed later (see URLFixerUpper::FixupURL in url/url_util.cc for complete information).
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request
        /// </param>
        /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
        /// <param name="targetUrl">
        /// targetUrl is the URL that will be loaded or opened in a new tab if disposition is NewForegroundTab/NewBackgroundTab. The value may not be valid due to
        /// <em>URLFixerUpper::FixupURL</em> and if <em>url_encoding</em> was specified in
        /// <see cref="M:CefSharp.IBrowserHostCreationSettings.Url.SetSetting(System.String,System.String)">Url.SetSetting</see> method then the <em>targetUrl</em> will not be valid for the specified encoding
        /// </param>
        /// <param name="targetDisposition">
        /// targetDisposition is the <see cref="T:CefSharp.WindowOpenDisposition">CefSharp.WindowOpenDisposition</see> indicator for identifying where the popup window
        /// should be loaded/opened. e.g. for new tab, new window, etc
        /// </param>
        /// <param name="userGesture">userGesture will be true if user initiated popup open</param>
        /// <returns>
        /// To cancel the popup return true. Otherwise return false. Use WindowsOpenDisposition for identifing where in the tabstrip a new window will open.
        /// </returns>
        public bool OnOpenUrlFromTab(IWebBrowser browserControl,
            IBrowser browser, 
            IFrame frame, 
            string targetUrl,
            WindowOpenDisposition targetDisposition, 
            bool userGesture)
        {
            return false;
        }

        /// <summary>
        /// Called when a new resource is loaded.
        /// </summary>
        /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
        /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
        /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
        /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
        /// <param name="isNavigation">The is navigation.</param>
        /// <param name="isDownload">The is download.</param>
        /// <param name="requestInitiator">The request initiator.</param>
        /// <param name="disableDefaultHandling">
        /// Disable default handling of the request, default is false.
        /// This will mean you'll be resposible for canceling the request and calling <see cref="M:CefSharp.IRequest.Dispose">IRequest.Dispose</see>
        /// </param>
        /// <returns>IResourceHandler.</returns>
        public IResourceRequestHandler GetResourceRequestHandler(
            IWebBrowser chromiumWebBrowser, 
            IBrowser browser,
            IFrame frame, 
            IRequest request, 
            bool isNavigation, 
            bool isDownload, 
            string requestInitiator,
            ref bool disableDefaultHandling)
        {
            // A new instance per request. The disposal checks stop late browser-thread events from
            // hitting subjects disposed by Dispose.
            return new CustomResourceRequestHandler(
                lcd =>
                {
                    if (!loadCompletedSubject.IsDisposed)
                    {
                        loadCompletedSubject.OnNext(lcd);
                    }
                }, rda =>
                {
                    if (!redirectSubject.IsDisposed)
                    {
                        redirectSubject.OnNext(rda);
                    }
                });
        }

        /// <summary>
        /// Called on the IO thread when the browser needs credentials from the user.
        /// </summary>
        /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
        /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request</param>
        /// <param name="originUrl">originUrl is the origin making this authentication request.</param>
        /// <param name="isProxy">isProxy indicates whether the host is a proxy server.</param>
        /// <param name="host">host is the hostname of the database requiring authentication</param>
        /// <param name="port">The port.</param>
        /// <param name="realm">realm is the host that requested the credentials</param>
        /// <param name="scheme">scheme is the authentication scheme.</param>
        /// <param name="callback">Authentication Callback used to Continue or Cancel the request.</param>
        /// <returns>
        /// Return true to continue the request and supply the authentication credentials.
        /// Return false to to implement default handling.
        /// </returns>
        public bool GetAuthCredentials(
            IWebBrowser chromiumWebBrowser, 
            IBrowser browser,
            string originUrl, 
            bool isProxy, 
            string host, 
            int port, 
            string realm, 
            string scheme,
            IAuthCallback callback)
        {
            // With no callback bound, false selects default handling and no credentials are
            // supplied.
            return GetAuthCredentialsHandler != null && GetAuthCredentialsHandler(callback);
        }

        /// <summary>
        /// Called on the browser process UI thread when a plugin has crashed.
        /// <paramref name="pluginPath">pluginPath</paramref> is the path of the plugin that crashed.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request
        /// </param>
        /// <param name="pluginPath">Plugin that crashed</param>
        public void OnPluginCrashed(
            IWebBrowser browserControl, 
            IBrowser browser, 
            string pluginPath)
        {
        }

        /// <summary>
        /// Called when the server requests a client certificate.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request
        /// </param>
        /// <param name="isProxy">
        /// If <see href="isProxy" /> is <see langword="true" />
        /// then the server is a proxy server
        /// </param>
        /// <param name="host">
        /// <see href="host" /> is the hostname of the server
        /// </param>
        /// <param name="port">the port number.</param>
        /// <param name="certificates">
        /// <see cref="T:System.Security.Cryptography.X509Certificates.X509Certificate2Collection" /> list of
        /// certificates from <see href="cert.IsMine">browser certificate store</see> if the server is requesting client
        /// authentication, or <see langword="null" />
        /// </param>
        /// <param name="callback">
        /// <see cref="T:CefSharp.ISelectClientCertificateCallback" /> Callback interface used to select a certificate
        /// from the list for authentication. if <see langword="null" /> there are no client certificates and the
        /// callback can be ignored.
        /// </param>
        /// <returns>
        /// Return false to use the default handling.
        /// </returns>
        public bool OnSelectClientCertificate(
            IWebBrowser browserControl, 
            IBrowser browser,
            bool isProxy,
            string host, 
            int port, 
            X509Certificate2Collection certificates,
            ISelectClientCertificateCallback callback)
        {
            // The callback is released unused; the false return leaves certificate selection to
            // the default handling.
            if(!callback.IsDisposed)
            {
                callback.Dispose();
            }
            
            return false;
        }

        
        /// <summary>
        /// Handle a certificate error.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request
        /// </param>
        /// <param name="errorCode">
        /// errorCode is the
        /// <see cref="CefSharp.CefErrorCode"/>
        /// </param>
        /// <param name="requestUrl">The request URL.</param>
        /// <param name="sslInfo">The SSL information.</param>
        /// <param name="callback">
        /// <see cref="T:CefSharp.IRequestCallback">CefSharp.IRequestCallback</see> used
        /// for continuing or cancelling the request
        /// </param>
        /// <returns>
        /// Return false to cancel the request immediately. To decide later return true
        /// and use the <see cref="T:CefSharp.IRequestCallback">IRequestCallback</see>.
        /// </returns>
        public bool OnCertificateError(
            IWebBrowser browserControl, 
            IBrowser browser,
            CefErrorCode errorCode, 
            string requestUrl, 
            ISslInfo sslInfo,
            IRequestCallback callback) {
	        // The callback is released unused. Returning false cancels the request immediately, so
	        // invalid certificates are never accepted.
	        if(!callback.IsDisposed)
	        {
		        callback.Dispose();
	        }
	        
	        return false;
        }

        /// <summary>
        /// Called on the browser process UI thread when the render process
        /// terminates unexpectedly.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// The source <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see>
        /// (associated with the render process)
        /// </param>
        /// <param name="status">status indicates how the process terminated</param>
        /// <remarks>Be aware that this method does not get called with render process
        /// crashes caused by calling dispose - or closing the app.</remarks>
        public void OnRenderProcessTerminated(
            IWebBrowser browserControl, 
            IBrowser browser,
            CefTerminationStatus status)
        {
        }

        /// <summary>
        /// Called when JavaScript requests a specific storage quota size.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request</param>
        /// <param name="originUrl">
        /// The Origin URL of the quota request.
        /// </param>
        /// <param name="newSize">The requested database size in bytes</param>
        /// <param name="callback">
        /// Request callback used to Continue or Cancel the request
        /// </param>
        /// <returns>
        /// Return true to accept and false to implement default handling
        /// </returns>
        public bool OnQuotaRequest(
            IWebBrowser browserControl, 
            IBrowser browser,
            string originUrl, 
            long newSize, 
            IRequestCallback callback)
        {
            // The callback is released unused and false selects default quota handling.
            if(!callback.IsDisposed)
            {
                callback.Dispose();
            }
            
            return false;            
        }

        /// <summary>
        /// Called on the IO thread when the render view associated with the browser is
        /// ready to receive/handle IPC messages in the render process.
        /// Note: This is also called when the Render ProcessId changes (reload,
        /// navigate, etc..)
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser instance</param>
        /// <param name="browser">
        /// The source <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> representing the window
        /// </param>
        public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
            
        }

        #endregion

        /// <summary>
        /// Completes nothing; subscribers are not told the streams ended. Late events are dropped
        /// through the IsDisposed checks.
        /// </summary>
        public void Dispose()
        {
            redirectSubject.Dispose();
            loadCompletedSubject.Dispose();
        }
    }
