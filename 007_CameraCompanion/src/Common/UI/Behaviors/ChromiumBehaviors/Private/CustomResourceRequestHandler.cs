using System;
using System.Security.Cryptography.X509Certificates;
using CefSharp;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;

/// <summary>
/// Per-request handler that forwards redirect and load-complete events to the callbacks supplied by
/// CustomRequestHandler. Both callbacks run on CEF threads, not the UI thread.
/// </summary>
internal class CustomResourceRequestHandler : ICustomResourceRequestHandler
{
    private readonly Action<LoadCompletedData> loadedCompleteAction;
    private readonly Action<RedirectData> resourceRedirectAction;

    public CustomResourceRequestHandler(Action<LoadCompletedData> loadedCompleteAction, Action<RedirectData> resourceRedirectAction)
    {
        this.loadedCompleteAction = loadedCompleteAction;
        this.resourceRedirectAction = resourceRedirectAction;
    }

    #region Implementation of IResourceRequestHandler

    /// <summary>
    /// Called before a resource request is loaded.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <param name="callback">callback is the <see cref="T:CefSharp.IRequestCallback">CefSharp.IRequestCallback</see> interface.</param>
    /// <returns>To allow the resource to load normally return CefReturnValue.Continue.  To cancel
    /// the resource load return CefReturnValue.Cancel.  To allow the resource load to continue
    /// asynchronously return CefReturnValue.ContinueAsync and execute the callback
    /// at a later time to continue or cancel the request.</returns>
    public CefReturnValue OnBeforeResourceLoad(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request,
        IRequestCallback callback)
    {
        // The request proceeds synchronously through the Continue return value, so the async
        // callback is not needed and is disposed here.
        if(!callback.IsDisposed)
        {
            callback.Dispose();    
        }

        return CefReturnValue.Continue;
    }

    /// <summary>
    /// Called before a resource is loaded. To allow the resource to load normally
    /// return null. To specify a handler for the resource return a
    /// CefResourceHandler instance.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">
    /// frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting
    /// the request.
    /// </param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <returns>
    /// To allow the resource to load normally return null.To specify a handler for the resource return a CefResourceHandler instance.
    /// </returns>
    public IResourceHandler GetResourceHandler(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request) => null;

    /// <summary>
    /// Called when a resource load is redirected. The |new_url| parameter will contain
    /// the old URL. The |new_url| parameter can be changed if desired. The |request|
    /// object cannot be changed.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">
    /// frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting
    /// the request.
    /// </param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <param name="response">response is the <see cref="T:CefSharp.IResponse">CefSharp.IResponse</see> representing the response.</param>
    /// <param name="newUrl">The new url.</param>
    public void OnResourceRedirect(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request, 
        IResponse response, 
        ref string newUrl)
    {
        // Invoked for every redirected resource, including subresources. request.Url is the URL
        // before the redirect.
        resourceRedirectAction.Invoke(new RedirectData(request.Url, response.Headers, response.StatusCode));
        // NOTE: Using the newUrl variable to check for a redirect would be unreliable, as OnBeforeBrowse can change the URL in most cases,
        // hiding the original redirect URL.
    }

    /// <summary>
    /// Called when a resource response is received. To allow the resource to load
    /// normally return false. To redirect or retry the resource modify |request|
    /// (url, headers or post body) and return true. The |response| object cannot
    /// be modified.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <param name="response">response is the <see cref="T:CefSharp.IResponse">CefSharp.IResponse</see> representing the response.</param>
    /// <returns>
    /// To allow the resource to load normally return false.To redirect or retry the resource modify request (url, headers or post body) and return true.
    /// </returns>
    public bool OnResourceResponse(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request, 
        IResponse response) => false;

    /// <summary>
    /// Called when a resource response has a filter installed. This method will
    /// only be called for resources that have matching filters installed.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <param name="response">response is the <see cref="T:CefSharp.IResponse">CefSharp.IResponse</see> representing the response.</param>
    public IResponseFilter GetResourceResponseFilter(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request, 
        IResponse response) => null;

    /// <summary>
    /// Called when a resource load has completed. The |response| object will
    /// contain the fully downloaded resource data.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting the request.</param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <param name="response">response is the <see cref="T:CefSharp.IResponse">CefSharp.IResponse</see> representing the response.</param>
    /// <param name="status">status indicates the load completion status.</param>
    /// <param name="receivedContentLength">The number of bytes received.</param>
    public void OnResourceLoadComplete(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request, 
        IResponse response,
        UrlRequestStatus status, 
        long receivedContentLength)
    {
        // Invoked for every resource, not just the main frame, so consumers may need to filter by
        // RequestResourceType.
        loadedCompleteAction.Invoke(new LoadCompletedData(request.Url, status, request.ResourceType, response.StatusCode));
    }

    /// <summary>
    /// Called on the UI thread to optionally handle an unknown protocol. |request|
    /// contains the full request contents for confirmation if necessary. If this
    /// method returns null the protocol will not be handled and an error will be
    /// returned. If this method returns a CefResourceHandler instance the
    /// handler will be called to retrieve the response data. Response values
    /// must be set in CefResourceHandler.GetResponseHeaders.  If no response values are set and
    /// CefResourceHandler.GetResponseHeaders returns true (1) then no redirect will be
    /// issued and the resource request will operate normally.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">
    /// frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting
    /// the request.
    /// </param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <returns>
    /// To redirect the request to a different URL return true.
    /// </returns>
    public bool OnProtocolExecution(
        IWebBrowser chromiumWebBrowser, 
        IBrowser browser, 
        IFrame frame, 
        IRequest request) => false;

    /// <summary>Called when retrieving a cookie.</summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">browser is the <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> hosting the request.</param>
    /// <param name="frame">
    /// frame is the <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see> hosting
    /// the request.
    /// </param>
    /// <param name="request">request is the <see cref="T:CefSharp.IRequest">CefSharp.IRequest</see> representing the request.</param>
    /// <returns>
    /// filter method to filter cookies. Do not keep a reference to the
    /// CefCookieInfo object passed into this method.
    /// </returns>
    /// <remarks>request is non const for consistency wiht the CookieAccessFilter.cs interface</remarks>
    public ICookieAccessFilter GetCookieAccessFilter(
        IWebBrowser chromiumWebBrowser,
        IBrowser browser,
        IFrame frame,
        IRequest request) => new CustomCookieAccessFilter();

    #endregion

    /// <summary>
    /// The handler holds no unmanaged resources, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }    
}
