/*
 * Wraps one Site as a list entry with its own switch command. Running the command logs the switch,
 * records a telemetry event and passes the site to the action supplied by the owner.
 */
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Localization.Translation;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.Telemetry;

namespace CameraCompanion.Sites.SwitchToSite
{
    [Translated]
    internal class SwitchableSiteViewModel : ViewModelBase
    {
        private readonly Site site;
        private readonly System.Action<Site> switchSiteAction;
        private readonly ICommand switchSiteCommand;

        public SwitchableSiteViewModel(Site site, System.Action<Site> switchSiteAction)
        {
            Parameter.RequiresNotNull(site);
            Parameter.RequiresNotNull(switchSiteAction);

            // The command is created before the fields are assigned. SwitchSite reads site and
            // switchSiteAction only when the command runs, and by then both have been set.
            switchSiteCommand = new RelayCommand(SwitchSite);
            this.site = site;
            this.switchSiteAction = switchSiteAction;
        }

        public ICommand SwitchSiteCommand => switchSiteCommand;

        public string Name => Site.Name;

        public Site Site => site;

        private void SwitchSite()
        {
            Log.Info("ControlEvent - Switching Site to {0}", site.Name);
            Track.Event(TelemetryCategory.Menu, TelemetryLabel.SwitchedSite);
            switchSiteAction.Invoke(site);
        }
    }
}
