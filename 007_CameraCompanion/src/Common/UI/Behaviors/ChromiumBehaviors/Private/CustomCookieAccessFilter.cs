/*
 * Acts as a cookie filter that returns true for every cookie, both when sending it with a request
 * and when saving it from a response.
 */
using CefSharp;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;

internal class CustomCookieAccessFilter : ICookieAccessFilter
{
	public bool CanSendCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie)
	{
		return true;
	}

	public bool CanSaveCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, Cookie cookie)
	{
		return true;
	}
}
