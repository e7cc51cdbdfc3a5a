using Common.Help;

namespace CameraCompanion.Configuration.Private.Users
{
    /// <summary>
    /// A page with no sub-items and no validation errors; only the fixed title, help and telemetry ids
    /// set it apart.
    /// </summary>
    internal interface IUsersViewModel
    {
        HelpId HelpId { get; }

        string TrackName { get; }
    }
}
