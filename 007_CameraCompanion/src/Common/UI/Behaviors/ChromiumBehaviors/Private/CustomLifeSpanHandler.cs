using CefSharp;
using Common.Telemetry;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;

/// <summary>
/// Adds the target URL to telemetry under a fixed key.
/// </summary>
internal static class CustomLifeSpanHandlerTrackExtensions
{
    private const string TargetUrl = "Target url";

    public static TrackData AddTargetUrl(this TrackData trackData, string url)
    {
        return trackData.Add(TargetUrl, url);
    }
}

/// <summary>
/// Popup policy used while DefaultBrowserPopups is true: no popup windows are created in the app.
/// </summary>
internal class CustomLifeSpanHandler : ICustomLifeSpanHandler
{
    #region Implementation of ILifeSpanHandler

    /// <summary>
    /// Called on the UI thread before a new popup browser is created.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">
    /// The source <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see>
    /// </param>
    /// <param name="frame">the source <see cref="T:CefSharp.IFrame">CefSharp.IFrame</see></param>
    /// <param name="targetUrl">the URL that will be loaded in the popup window (or opened in an external browser)</param>
    /// <param name="targetDisposition">targetDisposition indicates where the user intended to open the popup window (e.g. current tab, new tab, etc)</param>
    /// <param name="userGesture">userGesture will be true if the popup was opened via explicit user gesture (e.g. clicking a link) or false if the popup opened automatically (e.g. via the DomContentLoaded event)</param>
    /// <param name="popupFeatures">
    /// <see cref="T:CefSharp.IPopupFeatures">CefSharp.IPopupFeatures</see> Values that
    /// represent the translation of the WebkitWindowFeatures object.
    /// The features object is populated with the values calculated by
    /// attempting to parse the features string using Webkit's
    /// FrameLoader::parseWindowFeatures method.
    /// </param>
    /// <param name="windowInfo">
    /// <see cref="T:CefSharp.IWindowInfo">CefSharp.IWindowInfo</see> To configure
    /// the CEF window behaviour
    /// </param>
    /// <param name="browserSettings">
    /// <see cref="T:CefSharp.IBrowserSettings">CefSharp.IBrowserSettings</see> To configure
    /// browser behaviour
    /// </param>
    /// <param name="noJavascriptAccess">
    /// noJavascriptAccess indicates whether the browser window should be created in a separate
    /// renderer process
    /// </param>
    /// <param name="newBrowser">
    /// newBrowser is the newly created browser. It should be null if
    /// ctrl+clicking is pressed or the user middle clicks on a link
    /// </param>
    /// <returns>
    /// To allow creation of the popup window return false. To cancel creation
    /// of the popup window return true. The current browser used for navigating
    /// will be used and navigated to targetUrl
    /// </returns>
    public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl,
        string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture,
        IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings,
        ref bool noJavascriptAccess, out IWebBrowser newBrowser)
    {
        // The popup is cancelled by returning true; its URL goes to the system browser instead,
        // subject to that method's http/https check.
        CommonChromiumBehaviors.OpenInDefaultBrowser(targetUrl);
        newBrowser = null;
        return true;
    }

    /// <summary>
    /// Called after a new window is created.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">
    /// The source <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see>
    /// </param>
    public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
    {

    }

    /// <summary>
    /// Called when a window has received a request to close. Return false to proceed
    /// with the window close or true to cancel the window close. If there is a
    /// <see cref="P:CefSharp.ILifeSpanHandler.ExternalBrowserHandler">ExternalBrowserHandler</see> present and the window is the popup
    /// (i.e. <see cref="M:CefSharp.IWebBrowser.GetBrowserHost">CefSharp.IWebBrowser.GetBrowserHost</see> then return true (1) to
    /// indicate that the popup should close. Otherwise, return false (0) to indicate
    /// that the close is allowed to continue. JavaScript <em>window.onunload</em> and
    /// <em>window.onbeforeunload</em> handlers may have already executed by this time.
    /// <see href="https://cefsharp.github.io/api/78.0.x/html/M_CefSharp_ILifeSpanHandler_DoClose.htm">Documented here</see> for caveats
    /// regarding shutdown.
    /// </summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">
    /// The source <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see>
    /// </param>
    /// <returns>To proceed with the window close return false. To cancel the window close return true.</returns>
    public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
	{
		// Returning true cancels the close.
		return true;
	}

    /// <summary>Called just before a window is closed.</summary>
    /// <param name="chromiumWebBrowser">The ChromiumWebBrowser instance</param>
    /// <param name="browser">
    /// The source <see cref="T:CefSharp.IBrowser">CefSharp.IBrowser</see> associated with the callback
    /// </param>
    public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
	{
		
	}

    #endregion
}
