/*
 * Shows an error message for failed image setting writes, but only while the image settings dialog
 * is believed to be open. It tracks openness from ImageSettingsDialogState messages and treats the
 * dialog as open until told otherwise. A flag set around the ShowErrorMessage call drops any
 * further errors reported while that call is still running.
 */
using System;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Properties;
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    [SingleInstance]
    internal class ImageSettingsErrorHandler : IImageSettingsErrorHandler
    {
        private readonly IErrorMessageService errorMessageService;
        private bool isShowingErrorMessage;
        private bool isImageSettingsDialogOpen = true;

        public ImageSettingsErrorHandler(
            IErrorMessageService errorMessageService,
            IMediator mediator)
        {
            this.errorMessageService = errorMessageService;

            mediator.DataObservable<ImageSettingsDialogState>()
                .Subscribe(state =>
                {
                    isImageSettingsDialogOpen = state.IsOpen;
                });
        }

        public void NotifyError()
        {
            if (isShowingErrorMessage || !isImageSettingsDialogOpen)
            {
                return;
            }

            isShowingErrorMessage = true;

            errorMessageService.ShowErrorMessage(
                Resources.ImageSettingsTitle,
                Resources.ImageSettingsErrorHandler_FailedToSetImageSettings,
                false);

            isShowingErrorMessage = false;
        }
    }
}
