using Common.Help;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// A page of the configuration view; the view tracks and helps on the current page.
    /// </summary>
    internal interface IConfigurationItem
    {
        HelpId HelpId { get; }

        string TrackName { get; }
    }
}
