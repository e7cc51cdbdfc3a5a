/*
 * Shows a confirmation dialog until the user confirms it once, and records the confirmation in the
 * application registry. ShowIfNotConfirmed reads the registry value named in the parameters. Only
 * when that value is absent does it build a view model through the injected factory and show it.
 * It writes the value only after the dialog closes confirmed.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Common.OS;

namespace CameraCompanion.Common.ConfirmationDialog.Private
{
    internal sealed class ConfirmationDialogService : IConfirmationDialogService
    {
        private readonly Func<ConfirmationDialogParameters, IConfirmationDialogViewModel> confirmationDialogViewModelProvider;
        private readonly IViewService viewService;
        private readonly IRegistryService registryService;

        public ConfirmationDialogService(Func<ConfirmationDialogParameters, IConfirmationDialogViewModel> confirmationDialogViewModelProvider, 
            IViewService viewService, IRegistryService registryService)
        {
            this.confirmationDialogViewModelProvider = confirmationDialogViewModelProvider;
            this.viewService = viewService;
            this.registryService = registryService;
        }

        public void ShowIfNotConfirmed(ConfirmationDialogParameters parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            
            // Any non-null value counts as already confirmed, not only the 1 written below.
            if (registryService.ReadApplicationKey(parameters.DialogRegistryKey) != null)
            {
                return;
            }
            
            var viewModel = confirmationDialogViewModelProvider(parameters);
            viewService.ShowDialog<ConfirmationDialog>((IDialogViewModelBase)viewModel);

            // Read after ShowDialog returns. If the user closes without confirming, nothing is
            // written, and the dialog appears again on the next call.
            if (viewModel.IsConfirmed)
            {
                MarkConfirmationDialogAsShown(parameters.DialogRegistryKey);
            }
        }

        private void MarkConfirmationDialogAsShown(string registryKey) => 
            registryService.WriteToApplicationKey(registryKey, 1);
    }
}
