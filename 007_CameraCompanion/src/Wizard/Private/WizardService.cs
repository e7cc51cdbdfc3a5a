/*
 * Opens a wizard as a modal dialog. It creates the window view model for the requested wizard type
 * and shows a WizardWindow bound to it. The view model is disposed once the dialog returns or
 * throws, and the dialog's nullable result is passed back unchanged.
 */
using System;
using CameraCompanion.Wizard.Private.ViewModels;
using CameraCompanion.Wizard.Private.Views;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Private
{
    internal sealed class WizardService : IWizardService
    {
        private readonly IViewService viewService;
        private readonly Func<WizardType, IWizardWindowViewModel> wizardWindowViewModelProvider;

        public WizardService(IViewService viewService, Func<WizardType, IWizardWindowViewModel> wizardWindowViewModelProvider)
        {
            this.viewService = viewService;
            this.wizardWindowViewModelProvider = wizardWindowViewModelProvider;
        }

        public bool? OpenWizard(WizardType wizardType)
        {
            using (var viewModel = wizardWindowViewModelProvider(wizardType))
            {
                return viewService.ShowDialog<WizardWindow>(viewModel);
            }
        }
    }
}
