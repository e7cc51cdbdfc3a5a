/*
 * Wraps a dialog parameters object for the wizard dialog, exposing its DialogContext as Context
 * beside the full parameters; null parameters are rejected at construction.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Dialog.Private.ViewModel
{
    internal class WizardDialogViewModel : DialogViewModelBase, IWizardDialogViewModel
    {
        public WizardDialogViewModel(IDialogParameters parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Context = parameters.DialogContext;
            Parameters = parameters;
        }

        public DialogContext Context { get; }

        public IDialogParameters Parameters { get; }
    }
}
