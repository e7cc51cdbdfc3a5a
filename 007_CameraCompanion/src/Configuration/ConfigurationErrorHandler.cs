/*
 * Shows error dialogs for cameras or devices after configuration problems. Each public overload
 * acts only while a site session is active and no sign-out is underway. The helpers then skip the
 * dialog when there is nothing to report or the error overlay already has an error to show;
 * otherwise an injected factory builds the dialog view model and the view service opens it.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Session;
using CameraCompanion.SignOut;
using TelvonexCommon = global::Common;

namespace CameraCompanion.Configuration
{
    public class ConfigurationErrorHandler : IConfigurationErrorHandler
    {
        private readonly IViewService viewService;
        private readonly ICameraService cameraService;
        private readonly ISiteSessionService siteSessionService;
        private readonly IErrorOverlayService errorOverlayService;
        private readonly ISignOutHelper signOutHelper;
        /// <summary>
        /// Builds the camera error dialog's view model from the affected camera ids.
        /// </summary>
        private readonly System.Func<IEnumerable<CameraId>, IErrorDialogViewModel> cameraErrorDialogProvider;
        /// <summary>
        /// Builds the extended device error dialog's view model from serial numbers.
        /// </summary>
        private readonly System.Func<IEnumerable<TelvonexCommon.SerialNumber>, IErrorDialogExtendedViewModel>
            deviceErrorDialogProvider;

        public ConfigurationErrorHandler(IViewService viewService, ICameraService cameraService,
            ISiteSessionService siteSessionService, IErrorOverlayService errorOverlayService,
            ISignOutHelper signOutHelper,
            System.Func<IEnumerable<CameraId>, IErrorDialogViewModel> cameraErrorDialogProvider,
            System.Func<IEnumerable<TelvonexCommon.SerialNumber>, IErrorDialogExtendedViewModel>
                deviceErrorDialogProvider)
        {
            this.viewService = viewService;
            this.cameraService = cameraService;
            this.siteSessionService = siteSessionService;
            this.cameraErrorDialogProvider = cameraErrorDialogProvider;
            this.deviceErrorDialogProvider = deviceErrorDialogProvider;
            this.errorOverlayService = errorOverlayService;
            this.signOutHelper = signOutHelper;
        }

        /// <summary>
        /// Virtual, and the helper it calls is protected, so derived classes can replace the gate
        /// and still reuse the dialog logic.
        /// </summary>
        public virtual void ShowErrorDialog(IEnumerable<Camera> cameras)
        {
            if (siteSessionService.InSession && !signOutHelper.IsSigningOut)
            {
                ShowErrorMessageDialog(cameras);
            }
        }

        public void ShowErrorDialog(IEnumerable<TelvonexCommon.SerialNumber> serialNumbers)
        {
            if (siteSessionService.InSession && !signOutHelper.IsSigningOut)
            {
                ShowErrorMessageDialog(serialNumbers);
            }
        }

        public void ShowErrorDialog(TelvonexCommon.SerialNumber serialNumber)
        {
            if (siteSessionService.InSession && !signOutHelper.IsSigningOut)
            {
                // A single serial number is wrapped in an array and takes the same path as the
                // collection overload.
                ShowErrorMessageDialog(new[] { serialNumber });
            }
        }

        protected void ShowErrorMessageDialog(IEnumerable<Camera> cameras)
        {
            // Only cameras the camera service still knows are kept; ToList fixes the ids before
            // the factory gets them. Example: three cameras with one already removed yield a
            // dialog for two.
            var camerasFound = cameras
                .Where(camera => cameraService.TryGetCamera(camera.Id) != null)
                .Select(c => c.Id).ToList();

            if (camerasFound.Any() && !errorOverlayService.AnyErrorToShow)
            {
                viewService.ShowDialog<ErrorDialog>(cameraErrorDialogProvider(camerasFound));
            }
        }

        private void ShowErrorMessageDialog(IEnumerable<TelvonexCommon.SerialNumber> devices)
        {
            if (devices.Any() && !errorOverlayService.AnyErrorToShow)
            {
                viewService.ShowDialog<ErrorDialogExtended>(deviceErrorDialogProvider(devices));
            }
        }
    }
}
