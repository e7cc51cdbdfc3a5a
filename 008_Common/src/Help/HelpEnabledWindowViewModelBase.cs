/*
 * Base for window view models whose help action logs the stored help id and then passes it to the
 * injected help service.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.Help;

namespace Common.Help
{
  public abstract class HelpEnabledWindowViewModelBase : ExtendedWindowViewModelBase
  {
    private readonly HelpId helpId;
    private readonly IHelpService helpService;

    protected HelpEnabledWindowViewModelBase(HelpId helpId, IHelpService helpService)
    {
      this.helpService = helpService;
      this.helpId = helpId;
    }

    /// <summary>
    /// The id is logged first, so it is recorded even when the service call that follows throws.
    /// </summary>
    protected override void ShowHelp()
    {
      Log.Info("ControlEvent - show help id: {0}", this.helpId);
      this.helpService.ShowHelp(this.helpId);
    }
  }
}
