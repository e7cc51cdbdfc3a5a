/*
 * Shows a localized error dialog naming the failed custom action and its camera. Nothing is shown
 * outside a site session or when the camera's name cannot be resolved.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System.Globalization;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    using CameraCompanion.Cameras;
    using CameraCompanion.Common.Service.Dialog.ErrorMessage;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Properties;
    using CameraCompanion.Session;

    [SingleInstance]
    internal class CustomActionErrorHandler : ICustomActionErrorHandler
    {
        private readonly ISiteSessionService siteSession;
        private readonly INameService nameService;
        private readonly IErrorMessageService errorMessageService;

        public CustomActionErrorHandler(
            ISiteSessionService siteSession,
            INameService nameService,
            IErrorMessageService errorMessageService)
        {
            this.siteSession = siteSession;
            this.nameService = nameService;
            this.errorMessageService = errorMessageService;
        }

        public void Handle(Camera camera, string customActionName)
        {
            // Null camera or blank action name fails here, before the session check.
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNullOrWhiteSpace(customActionName);

            // Returns silently, with no dialog and no log, if there is no active session or the
            // name service has no name for this camera id.
            if (!this.siteSession.InSession || !this.nameService.TryGetName(camera.Id, out var cameraName))
            {
                return;
            }

            this.errorMessageService.ShowErrorMessage(
                Resources.CustomActionErrorHandler_Caption,
                string.Format(CultureInfo.CurrentCulture, Resources.CustomActionErrorHandler_ErrorMessage, customActionName, cameraName),
                false);
        }
    }
}
