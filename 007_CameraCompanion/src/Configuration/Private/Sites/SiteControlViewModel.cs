/*
 * Supplies a site control configuration page with a fixed title, telemetry name, help id and track
 * name. It always reports zero errors, offers no sub-items and has no selection.
 */
namespace CameraCompanion.Configuration.Private.Sites
{
    using System.Collections.ObjectModel;
    using global::Common.Help;
    using global::Common.Telemetering;
    using global::Common.Telemetry;
    using Telvonex.UI.Mvvm;
    using Properties;

    internal class SiteControlViewModel : ViewModelBase, ISiteControlViewModel
    {
        public string Title => Resources.SiteControlViewModel_Title;

        public string TelemetryName => TelemetryResources.SiteControl;

        public HelpId HelpId => HelpId.SiteControl;

        public string TrackName => "Site control";

        public int ErrorCount => 0;

        /// <summary>
        /// A new empty collection is made on each read, so items added to one instance are not seen
        /// on the next read.
        /// </summary>
        public ObservableCollection<IConfigurationSubItem> ConfigurationSubItems => new ObservableCollection<IConfigurationSubItem>();

        public IConfigurationSubItem SelectedConfigurationSubItem
        {
            // Always null, whatever was passed to the setter.
            get => null;
            set => Set(value, nameof(SelectedConfigurationSubItem));
        }
    }
}
