/*
 * Base for dialog view models whose help action logs the stored help id and then hands it to the
 * injected help service.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.Help;

namespace Common.Help
{
  public abstract class HelpEnabledDialogViewModelBase : ExtendedDialogViewModelBase
  {
    private readonly HelpId helpId;
    private readonly IHelpService helpService;

    protected HelpEnabledDialogViewModelBase(HelpId helpId, IHelpService helpService)
    {
      this.helpService = helpService;
      this.helpId = helpId;
    }

    /// <summary>
    /// Logging comes before the service call, so the id is recorded even if showing help then
    /// fails.
    /// </summary>
    protected override void ShowHelp()
    {
      Log.Info("ControlEvent - show help id: {0}", this.helpId);
      this.helpService.ShowHelp(this.helpId);
    }
  }
}
