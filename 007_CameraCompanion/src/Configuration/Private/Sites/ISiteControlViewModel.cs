using Common.Help;

namespace CameraCompanion.Configuration.Private.Sites
{
    /// <summary>
    /// The site page has no sub-items and never reports errors; it supplies fixed title, help and
    /// telemetry ids.
    /// </summary>
    internal interface ISiteControlViewModel
    {
        HelpId HelpId { get; }

        string TrackName { get; }
    }
}
