namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private
{
    /// <summary>
    /// Adds the target URL to telemetry under a fixed key. </summary> internal static class
    /// CustomLifeSpanHandlerTrackExtensions { private const string TargetUrl = "Target url"; public
    /// static TrackData AddTargetUrl(this TrackData trackData, string url) { return
    /// trackData.Add(TargetUrl, url); } } <summary> Popup policy used while DefaultBrowserPopups is
    /// true: no popup windows are created in the app.
    /// </summary>
    internal interface ICustomLifeSpanHandler
    {
    }
}
