/*
 * Opens a browser dialog. Each call to Show asks the injected factory for a new view model built
 * from the given parameters, logs the target address, and then gives the view model to the view
 * service to display the ShowBrowserDialog view.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.BrowserDialog.Private
{
    internal sealed class ShowBrowserDialogService : IShowBrowserDialogService
    {
        private readonly Func<BrowserDialogParameters, IShowBrowserDialogViewModel> dialogViewModelProvider;
        private readonly IViewService viewService;

        public ShowBrowserDialogService(Func<BrowserDialogParameters, IShowBrowserDialogViewModel> dialogViewModelProvider, IViewService viewService)
        {
            this.dialogViewModelProvider = dialogViewModelProvider;
            this.viewService = viewService;
        }

        public void Show(BrowserDialogParameters parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            
            var viewModel = dialogViewModelProvider(parameters);
            
            Log.Info($"Showing browser dialog for uri {parameters.Path}");
            // The cast throws InvalidCastException if the factory returns a view model that does
            // not also implement IDialogViewModelBase.
            viewService.ShowDialog<ShowBrowserDialog>((IDialogViewModelBase)viewModel);
        }
    }
}
