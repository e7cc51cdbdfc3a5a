/*
 * Internal contract for showing help described by a HelpDialogParameters value.
 */
using Telvonex.UI.Controls.HelpViewer;

namespace Common.Help.Private
{
    internal interface IHelpLauncherService
    {
        void ShowHelp(HelpDialogParameters parameters);
    }
}
