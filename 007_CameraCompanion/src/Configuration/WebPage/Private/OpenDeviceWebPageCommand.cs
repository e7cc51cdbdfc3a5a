/*
 * Opens the selected device's own web page in a modal browser dialog. For a device that supports
 * WebRTC, it requires a current site, fetches the installed and available WebRTC versions behind a
 * progress dialog, and runs the install wizard when the two differ; it then connects through a
 * WebRTC connection tied to a cancellation token. Other devices get connection info from the
 * provider directly. The page path depends on product type and model. A warning dialog is shown
 * unless it has already been confirmed, and a telemetry event is recorded. The WebRTC token is
 * cancelled once the browser dialog closes. Whether the command can run is left to the device
 * command service.
 */
using NorraRia.CloudBridge.Configuration;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.BrowserDialog;
using CameraCompanion.Common.ConfirmationDialog;
using CameraCompanion.Common.UI.Commands;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.WebRtc;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using CameraCompanion.Wizard;
using Common;
using Common.Commands;
using Common.OS;
using Common.Telemetry;
using System;
using System.Threading;
using System.Threading.Tasks;

using static System.FormattableString;

namespace CameraCompanion.Configuration.WebPage.Private
{
    [SingleInstance]
    internal sealed class OpenDeviceWebPageCommand : AsyncCommandBase, IOpenDeviceWebPageCommand
    {
        /// <summary>
        /// URL fragment used for any device that is neither a speaker nor a people counter.
        /// </summary>
        private const string DefaultForwardPath = "#view";
        private const string SpeakerForwardPath = "#";
        private const string ThreeDPCPagePath = "/a3dpc/index.html";
        /// <summary>
        /// Matched as a substring of the device model, not compared exactly.
        /// </summary>
        private const string PeopleCounterModelName = "TELVONEX P8815";

        private readonly IShowBrowserDialogService showBrowserDialogService;
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly ICloudBridgeCredentialsService cloudBridgeCredentialsService;
        private readonly IProductTypeService productTypeService;
        private readonly IDeviceCommandService deviceCommandService;
        private readonly IDeviceService deviceService;
        private readonly IConfirmationDialogService confirmationDialogService;
        private readonly ISiteService siteService;
        private readonly IWebRtcService webRtcService;
        private readonly IWizardService wizardService;
        private readonly IProgressService progressService;

        public OpenDeviceWebPageCommand(
            IShowBrowserDialogService showBrowserDialogService,
            IDeviceSelectionService deviceSelectionService,
            IConnectionInfoProvider connectionInfoProvider,
            ICloudBridgeCredentialsService cloudBridgeCredentialsService,
            IProductTypeService productTypeService,
            IDeviceCommandService deviceCommandService,
            IDeviceService deviceService,
            IConfirmationDialogService confirmationDialogService,
            ISiteService siteService,
            IWebRtcService webRtcService,
            IWizardService wizardService,
            IProgressService progressService)
        {
            this.showBrowserDialogService = showBrowserDialogService;
            this.deviceSelectionService = deviceSelectionService;
            this.connectionInfoProvider = connectionInfoProvider;
            this.cloudBridgeCredentialsService = cloudBridgeCredentialsService;
            this.productTypeService = productTypeService;
            this.deviceCommandService = deviceCommandService;
            this.deviceService = deviceService;
            this.confirmationDialogService = confirmationDialogService;
            this.siteService = siteService;
            this.webRtcService = webRtcService;
            this.wizardService = wizardService;
            this.progressService = progressService;

            // Registered once in the constructor; CanExecute then defers entirely to the device
            // command service.
            deviceCommandService.RegisterDevicePredicate(CommandPredicates.DeviceIsConfigurable);
        }

        public override string TrackName => "Open Web Page";

        public override bool CanExecute(object parameter = null) => deviceCommandService.CanExecute();

        public override async Task ExecuteAsync(object parameter = null)
        {
            Log.Info("ControlEvent - Opening device web page.");
            // With no selected device the command only logs and returns.
            if (!deviceSelectionService.TryGet(out SerialNumber serialNumber))
            {
                Log.Warn("Could not get a selected device");
                return;
            }

            // The token is handed to the WebRTC connection; it is cancelled only after the modal
            // browser dialog returns, which ends that connection.
            using (var cancelProxyCts = new CancellationTokenSource())
            {
                ConnectionInfo connectionInfo;
                // Only this branch uses cancelProxyCts; in the other branch the token is cancelled
                // without having been handed out.
                if (await webRtcService.IsWebRtcSupportedAsync(serialNumber))
                {
                    // A WebRTC connection needs the site's organization id, so without a current
                    // site nothing is opened.
                    if (!siteService.TryGetCurrentSite(out Site site))
                    {
                        Log.Warn("Could not get current site");
                        return;
                    }

                    // Both versions are fetched behind a progress dialog, with no cancellation.
                    var (installedVersion, webRtcVersion) = await progressService.ShowProgressDialogAsync(
                        webRtcService.GetInstalledAndAvailableVersionAsync(serialNumber, CancellationToken.None),
                        Resources.WizardType_InstallWebRtc,
                        Resources.Common_Loading_With_Dots);

                    // Any difference, older or newer, opens the install wizard; only a true result
                    // continues, and any other result abandons the command without showing the
                    // page.
                    if (installedVersion != webRtcVersion)
                    {
                        if (wizardService.OpenWizard(WizardType.InstallWebRTC) != true)
                        {
                            Log.Warn("Failed to install WebRtc. Cannot open advanced settings");
                            return;
                        }
                    }

                    connectionInfo = webRtcService.CreateConnection(serialNumber, site.OrganizationId, cancelProxyCts.Token);
                }
                else
                {
                    connectionInfo = connectionInfoProvider.Create(serialNumber);
                }

                // Example: a speaker gets "#", a device whose model contains the people-counter
                // name gets the 3DPC page, and anything else gets "#view".
                var url = connectionInfo.GetUrl(GetPath(serialNumber));

                // The dialog's result is not checked, so the page opens however the warning is
                // closed; the registry flag decides whether it appears at all.
                confirmationDialogService.ShowIfNotConfirmed(
                    new ConfirmationDialogParameters(
                        Resources.DeviceWebPageBrowser_WarningDialogTitle,
                        Resources.DeviceWebPageBrowser_WaningDialogContent,
                        RegistryKeyHelper.DeviceWebPageConfirmationShown));

                Track.Event(TelemetryCategory.AdvancedSettings, TelemetryLabel.OpenAdvancedSettings);

                Log.Info(Invariant($"Showing web page for {serialNumber}"));

                showBrowserDialogService.Show(
                    new BrowserDialogParameters(
                        Resources.DeviceWebPageBrowser_Title,
                        url,
                        cloudBridgeCredentialsService.Credential,
                        false));
                cancelProxyCts.Cancel();
            }
        }

        private string GetPath(SerialNumber serialNumber)
        {
            // Checked first, so a speaker never receives the people-counter path.
            if (productTypeService.Get(serialNumber) == ProductType.Speaker)
            {
                return SpeakerForwardPath;
            }

            // A device that is not found, or has a null model, falls through to the default path.
            if (deviceService.TryGetDevice(serialNumber, out var device) && device.Model != null && device.Model.Contains(PeopleCounterModelName))
            {
                return ThreeDPCPagePath;
            }

            return DefaultForwardPath;
        }
    }
}
