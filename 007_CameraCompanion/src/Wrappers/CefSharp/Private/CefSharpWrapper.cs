/*
 * Deletes all cookies held by CEF's global cookie manager, and returns without doing anything when
 * no manager is available.
 */
namespace CameraCompanion.Wrappers.CefSharp.Private {
    using System.Threading.Tasks;
    using global::CefSharp;

    internal class CefSharpWrapper : ICefSharpWrapper {

        public async Task ClearAllCookiesAsync() {
            var cookieManager = Cef.GetGlobalCookieManager();
            if (cookieManager == null) {
                return;
            }
            await cookieManager.DeleteCookiesAsync();
        }
    }
}
