/*
 * Command that opens a browser dialog on the selected device's people counter page. Its
 * constructor requires the device to be configurable and adds an asynchronous check that the
 * installed applications include the people counter application. On execution it asks whether to
 * reach the device over WebRtc. It then builds connection info, either through the WebRtc service
 * for the current site or directly, and shows the dialog with cloud bridge credentials. The token
 * given to a WebRtc connection is cancelled once the dialog call returns.
 */
using NorraRia.CloudBridge.Configuration;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Applications;
using CameraCompanion.Common.BrowserDialog;
using CameraCompanion.Common.UI.Commands;
using CameraCompanion.Configuration.WebRtc;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using Common;
using Common.Commands;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Telemetering;

namespace CameraCompanion.Configuration.PeopleCounter.Private
{
    [SingleInstance]
    internal class OpenPeopleCounterAcapCommand : AsyncCommandBase, IOpenPeopleCounterAcapCommand
    {
        /// <summary>
        /// Relative path that the connection info turns into the dialog's URL.
        /// </summary>
        private const string AcapPagePath = "people-counter/index.html";
        private readonly IShowBrowserDialogService showBrowserDialogService;
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly ICloudBridgeCredentialsService cloudBridgeCredentialsService;
        private readonly IDeviceCommandService deviceCommandService;
        private readonly IInstalledApplicationsCache installedApplicationsCache;
        private readonly ISiteService siteService;
        private readonly IWebRtcService webRtcService;

        public OpenPeopleCounterAcapCommand(
            IShowBrowserDialogService showBrowserDialogService,
            IDeviceSelectionService deviceSelectionService,
            IConnectionInfoProvider connectionInfoProvider,
            ICloudBridgeCredentialsService cloudBridgeCredentialsService,
            IDeviceCommandService deviceCommandService,
            IInstalledApplicationsCache installedApplicationsCache,
            ISiteService siteService,
            IWebRtcService webRtcService)
        {
            this.showBrowserDialogService = showBrowserDialogService;
            this.deviceSelectionService = deviceSelectionService;
            this.connectionInfoProvider = connectionInfoProvider;
            this.cloudBridgeCredentialsService = cloudBridgeCredentialsService;
            this.deviceCommandService = deviceCommandService;
            this.installedApplicationsCache = installedApplicationsCache;
            this.siteService = siteService;
            this.webRtcService = webRtcService;

            // Registers the configurable-device check and the application check with the device
            // command service, whose CanExecute this command's CanExecute returns.
            deviceCommandService.RegisterDevicePredicate(CommandPredicates.DeviceIsConfigurable)
                .RegisterCustomPredicate(HasPeopleCounterAcapAsync);
        }

        public override string TrackName => "Open People Counter ACAP";

        public override bool CanExecute(object parameter = null)
        {
            return deviceCommandService.CanExecute();
        }

        public override async Task ExecuteAsync(object parameter = null)
        {
            Log.Info("ControlEvent - Opening people counter config/stats pages.");

            // Disposed whenever ExecuteAsync ends. On the early return for a missing site, it is
            // disposed without being cancelled.
            using var cancelProxyCts = new CancellationTokenSource();

            // CanExecute is checked again here, so a call made when the command cannot run does
            // nothing. A call with no selected device also does nothing.
            if (deviceCommandService.CanExecute() && deviceSelectionService.TryGet(out var serialNumber))
            {
                var useWebRtc = await webRtcService.PromptCanUseWebRtcCommunicationAsync(serialNumber).ConfigureAwait(false);

                ConnectionInfo connectionInfo;

                if (useWebRtc)
                {
                    // WebRtc needs the current site's organization id, so without a site the
                    // command stops without showing anything.
                    if (!siteService.TryGetCurrentSite(out var site))
                        return;

                    connectionInfo = webRtcService.CreateConnection(serialNumber, site.OrganizationId, cancelProxyCts.Token);
                }
                else
                {
                    connectionInfo = connectionInfoProvider.Create(serialNumber);
                }
                
                var url = connectionInfo.GetUrl(AcapPagePath);

                Log.Info($"Showing people counter dialog for {serialNumber}");
                showBrowserDialogService.Show(new BrowserDialogParameters(
                    Resources.PeopleCounterBrowser_Title,
                    url,
                    cloudBridgeCredentialsService.Credential));

                // Runs only after Show returns. On the WebRtc path this cancels the token handed
                // to CreateConnection; the direct path never received it.
                cancelProxyCts.Cancel();
            }
        }

        private async Task<bool> HasPeopleCounterAcapAsync()
        {
            // With no selected device the check is false. Otherwise it is true when any installed
            // application has the ApplicationId compared below.
            if(deviceSelectionService.TryGet(out var serialNumber))
            {
                return (await installedApplicationsCache.GetInstalledApplicationsAsync(serialNumber))
.Contains(a => a.ApplicationId.Equals("211490"));
            }
            return false;
        }
    }
}
