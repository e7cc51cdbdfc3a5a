/*
 * Builds the titled, ordered page list for each wizard type. Every page comes from an injected
 * factory delegate that is only invoked while a list is being built, in the order the pages appear
 * in that list. The create-site and add-devices wizards share most of their page kinds and differ
 * in a leading site page and in the arguments passed to two of the factories. The result is an
 * immutable array paired with a resource title.
 */
using System;
using System.Collections.Immutable;
using CameraCompanion.ApplicationStartup.InitialSetupWizard;
using CameraCompanion.Cameras.AddCameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Configuration.WebRtc.WebRtcWizard;
using CameraCompanion.SetupWizard.Finish.ViewModel;
using CameraCompanion.SetupWizard.Passphrase;
using CameraCompanion.SetupWizard.ReadyToInstall;
using CameraCompanion.SetupWizard.SecureDevices;
using CameraCompanion.SetupWizard.Storage;
using Common.Mediating;
using Telvonex.UI.Mvvm;
using CameraCompanion.Sites.CreateSite;

namespace CameraCompanion.Wizard.Private
{
    /// <summary>
    /// Holds one factory per page kind; two of them take an argument, so the same page kind can be
    /// set up differently for different wizards.
    /// </summary>
    internal sealed class WizardPageBuilder : IWizardPageBuilder
    {
        private readonly Func<ISelectLanguageWizardPageViewModel> selectLanguageWizardPageProvider;
        private readonly Func<ICreateFirewallRuleWizardPageViewModel> firewallWizardPageViewModel;
        private readonly Func<ILicenseAgreementWizardPageViewModel> licenseAgreementWizardPageViewModel;
        private readonly Func<ITelemetryNotificationWizardPageViewModel> telemetryNotificationWizardPageViewModel;
        private readonly Func<ICreateSiteWizardPageViewModel> createSiteWizardPageProvider;
        /// <summary>
        /// Called with the wizard type that owns the page: CreateSite in the create-site build,
        /// AddDevices in the add-devices build.
        /// </summary>
        private readonly Func<WizardType, IAddDevicesWizardPageViewModel> addDevicesWizardPageProvider;
        private readonly Func<ISecureDevicesWizardPageViewModel> secureDevicesWizardPageProvider;
        private readonly Func<IPassphraseWizardPageViewModel> passphraseWizardPageProvider;
        private readonly Func<IStorageSetupWizardPageViewModel> storageSetupWizardPageProvider;
        private readonly Func<ITiltOrientationWizardPageViewModel> tiltOrientationWizardPageProvider;
        /// <summary>
        /// The bool is true in the create-site build and false in the add-devices build.
        /// </summary>
        private readonly Func<bool, IReadyToInstallWizardPageViewModel> readyToInstallWizardPageProvider;
        private readonly Func<IFinishWizardPageViewModel> finishWizardPageProvider;
        private readonly Func<IWebRtcDevicesWizardPageViewModel> webRtcDevicesWizardPageProvider;
        private readonly Func<IWebRtcInstallWizardPageViewModel> webRtcInstallWizardPageProvider;


        /// <summary>
        /// Only stores the factories; no page is created until CreatePages builds a list.
        /// </summary>
        public WizardPageBuilder(Func<ISelectLanguageWizardPageViewModel> selectLanguageWizardPageProvider,
            Func<ICreateFirewallRuleWizardPageViewModel> firewallWizardPageViewModel,
            Func<ILicenseAgreementWizardPageViewModel> licenseAgreementWizardPageViewModel,
            Func<ITelemetryNotificationWizardPageViewModel> telemetryNotificationWizardPageViewModel,
            Func<ICreateSiteWizardPageViewModel> createSiteWizardPageProvider,
            Func<WizardType, IAddDevicesWizardPageViewModel> addDevicesWizardPageProvider,
            Func<ISecureDevicesWizardPageViewModel> secureDevicesWizardPageProvider,
            Func<IPassphraseWizardPageViewModel> passphraseWizardPageProvider,
            Func<IStorageSetupWizardPageViewModel> storageSetupWizardPageProvider,
            Func<ITiltOrientationWizardPageViewModel> tiltOrientationWizardPageProvider,
            Func<bool, IReadyToInstallWizardPageViewModel> readyToInstallWizardPageProvider,
            Func<IFinishWizardPageViewModel> finishWizardPageProvider, 
            Func<IWebRtcDevicesWizardPageViewModel> webRtcDevicesWizardPageProvider,
            Func<IWebRtcInstallWizardPageViewModel> webRtcInstallWizardPageProvider)
       {
            this.selectLanguageWizardPageProvider = selectLanguageWizardPageProvider;
            this.firewallWizardPageViewModel = firewallWizardPageViewModel;
            this.licenseAgreementWizardPageViewModel = licenseAgreementWizardPageViewModel;
            this.telemetryNotificationWizardPageViewModel = telemetryNotificationWizardPageViewModel;
            this.createSiteWizardPageProvider = createSiteWizardPageProvider;
            this.addDevicesWizardPageProvider = addDevicesWizardPageProvider;
            this.secureDevicesWizardPageProvider = secureDevicesWizardPageProvider;
            this.passphraseWizardPageProvider = passphraseWizardPageProvider;
            this.storageSetupWizardPageProvider = storageSetupWizardPageProvider;
            this.tiltOrientationWizardPageProvider = tiltOrientationWizardPageProvider;
            this.readyToInstallWizardPageProvider = readyToInstallWizardPageProvider;
            this.finishWizardPageProvider = finishWizardPageProvider;
            this.webRtcDevicesWizardPageProvider = webRtcDevicesWizardPageProvider;
            this.webRtcInstallWizardPageProvider = webRtcInstallWizardPageProvider;
        }

        /// <summary>
        /// Returns a resource title paired with the pages, e.g. InitialSetup gives the
        /// initial-startup title and four pages: language, firewall rule, license agreement,
        /// telemetry notification.
        /// </summary>
        public (string, IImmutableList<IWizardPage>) CreatePages(WizardType type)
        {
            switch (type)
            {
                case WizardType.InitialSetup:
                    return (Properties.Resources.WizardType_InitialStartup, BuildInitialStartupWizardPages());
                case WizardType.CreateSite:
                    return (Properties.Resources.WizardType_CreateSite, BuildCreateSiteWizardPages());
                case WizardType.AddDevices:
                    return (Properties.Resources.WizardType_AddDevices, BuildAddDevicesWizardPages());
                case WizardType.InstallWebRTC:
                    return (Properties.Resources.WizardType_InstallWebRtc, BuildWebRtcWizardPages());
                default:
                    // Any other WizardType value throws rather than producing a wizard with no
                    // pages.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        private IImmutableList<IWizardPage> BuildWebRtcWizardPages()
        {
            // The builder collects pages in order and is then frozen into an ImmutableArray, so
            // callers receive a list they cannot change.
            var pageBuilder = ImmutableArray.CreateBuilder<IWizardPage>();

            // Two pages: the devices page first, then the install page.
            pageBuilder.Add(webRtcDevicesWizardPageProvider());
            pageBuilder.Add(webRtcInstallWizardPageProvider());

            return pageBuilder.ToImmutable();
        }

        private IImmutableList<IWizardPage> BuildInitialStartupWizardPages()
        {
            var pageBuilder = ImmutableArray.CreateBuilder<IWizardPage>();

            // Initial setup shares no page kind with the other wizards; it consists of only these
            // four pages.
            pageBuilder.Add(selectLanguageWizardPageProvider());
            pageBuilder.Add(firewallWizardPageViewModel());
            pageBuilder.Add(licenseAgreementWizardPageViewModel());
            pageBuilder.Add(telemetryNotificationWizardPageViewModel());

            return pageBuilder.ToImmutable();
        }

        private IImmutableList<IWizardPage> BuildCreateSiteWizardPages()
        {
            var pageBuilder = ImmutableArray.CreateBuilder<IWizardPage>();

            // Eight pages: a site-creation page, followed by the same seven page kinds that make
            // up the add-devices build.
            pageBuilder.Add(createSiteWizardPageProvider());
            // Tells the add-devices page that it belongs to the create-site wizard.
            pageBuilder.Add(addDevicesWizardPageProvider(WizardType.CreateSite));
            pageBuilder.Add(secureDevicesWizardPageProvider());
            pageBuilder.Add(passphraseWizardPageProvider());
            pageBuilder.Add(storageSetupWizardPageProvider());
            pageBuilder.Add(tiltOrientationWizardPageProvider());
            // Apart from the leading site page and the add-devices argument, this true flag is the
            // only difference from the add-devices sequence.
            pageBuilder.Add(readyToInstallWizardPageProvider(true));
            pageBuilder.Add(finishWizardPageProvider());

            return pageBuilder.ToImmutable();
        }

        private IImmutableList<IWizardPage> BuildAddDevicesWizardPages()
        {
            var pageBuilder = ImmutableArray.CreateBuilder<IWizardPage>();

            // Seven pages, starting straight at device selection, with no site page.
            pageBuilder.Add(addDevicesWizardPageProvider(WizardType.AddDevices));
            pageBuilder.Add(secureDevicesWizardPageProvider());
            pageBuilder.Add(passphraseWizardPageProvider());
            pageBuilder.Add(storageSetupWizardPageProvider());
            pageBuilder.Add(tiltOrientationWizardPageProvider());
            // False here, against true in the create-site build.
            pageBuilder.Add(readyToInstallWizardPageProvider(false));
            pageBuilder.Add(finishWizardPageProvider());

            return pageBuilder.ToImmutable();
        }
    }
}
