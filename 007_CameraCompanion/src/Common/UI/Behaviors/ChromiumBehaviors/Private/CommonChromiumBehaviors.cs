/*
 * Opens a URL in the system default browser for the popup and request handlers, and accepts only
 * absolute http or https addresses.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Telvonex.Core.Logging;
using Common.Telemetry;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;

internal static class CommonChromiumBehaviors
{
    public static void OpenInDefaultBrowser(string targetUrl)
    {
        // Relative URLs and any other scheme are logged and refused, so only web addresses are
        // passed to the shell.
        if (!Uri.TryCreate(targetUrl, UriKind.Absolute, out var uri) ||
            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            Log.Info("Refusing to open a non-web address in the default browser.");
            return;
        }

        try
        {
            // A URL opens through the shell file association, which .NET Framework used by default.
            Process.Start(new ProcessStartInfo(targetUrl) { UseShellExecute = true });
        }
        catch (Win32Exception ex)
        {
            // A failed launch is logged and reported as a nonfatal exception that carries the
            // target URL; the exception is not rethrown to the caller.
            Log.Error($"Error when trying to start browser. Error: {ex}");
            var trackData = TrackData.Create().AddTargetUrl(targetUrl);
            Track.NonfatalException(ex, trackData);
        }
    }
}
