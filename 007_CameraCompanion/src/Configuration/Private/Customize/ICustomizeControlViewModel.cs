using Common.Help;

namespace CameraCompanion.Configuration.Private.Customize
{
    /// <summary>
    /// Implemented by CustomizeControlViewModel.
    /// </summary>
    internal interface ICustomizeControlViewModel
    {
        HelpId HelpId { get; }

        string TrackName { get; }
    }
}
