namespace Tests.Sites
{
    using System;
    using System.Collections.Immutable;
    using System.Collections.Specialized;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using Xunit;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using CameraCompanion.NorraRia.CloudBridge;
    using CameraCompanion.NorraRia.Folders;
    using CameraCompanion.NorraRia.Private;
    using CameraCompanion.NorraRia.Users;
    using CameraCompanion.OfflineMode.Private.OfflineSites;
    using CameraCompanion.Session.Private;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Configuration;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Caching.Private;
    using CameraCompanion.Devices.LensParam.Private;
    using CameraCompanion.Devices.Firmware.Private.FirmwareTriggeredState;
    using CameraCompanion.Cameras.TiltOrientations;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Cache;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.SetupWizard;
    using CameraCompanion.SetupWizard.Onboarding.Private;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.LogIn;
    using CameraCompanion.Wrappers.Connect.Folders;
    using CloudService;
    using global::NorraRia.CloudBridge;
    using global::NorraRia.Communication.CommunicationAgents;
    using global::NorraRia.Devices;
    using global::Common.Mediating;
    using global::Common.Security;
    using global::Common.Settings;
    using Telvonex.Firmware.FirmwareInfo;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.Disks;
    using Telvonex.Vapix.Shares;

    /// <summary>
    /// The program's services as CameraCompanionModule registers them (Tests.Cameras.ProgramContainer),
    /// with the cloud addresses setting pointed at the cloud service stand-in, and a token the
    /// stand-in gave in the program's token store (as after sign-in).
    /// </summary>
    internal sealed class ProgramSession : IAsyncDisposable
    {
        private IContainer container;
        private global::NorraRia.ProcessHelper.IProcessWrapper relay;

        public CloudServiceStandIn Service { get; private set; }

        /// <summary>
        /// Online: the cloud stand-in is started and the program signed in to it. Offline: no cloud,
        /// and the program's [Offline] implementations replace the online ones, as in its offline start.
        /// The test's replacements are registered last.
        /// </summary>
        public static async Task<ProgramSession> StartAsync(string dataFolder, bool offline = false, Action<ContainerBuilder> replace = null)
        {
            var session = new ProgramSession { Service = offline ? null : await CloudServiceStandIn.StartAsync() };
            session.container = Tests.Cameras.ProgramContainer.Build(
                builder =>
                {
                    builder.RegisterType<NoProtection>().As<IStringProtector>();
                    builder.RegisterInstance(new DataFolder(dataFolder)).As<IApplicationDataPath>();
                    // The main window's error overlay and error dialogs (WPF, which does not load here), which
                    // the configuration service that the cache refresh runs in takes, show nothing.
                    builder.RegisterInstance(Tests.Recordings.Double<IErrorOverlayService>.Answering((name, args) => null));
                    builder.RegisterInstance(Tests.Recordings.Double<IConfigurationErrorHandler>.Answering((name, args) => null));
                    // The lens profile cache's profiles are WPF's (Media3D), which does not load here: it
                    // takes no part in a device's cache refresh, which would otherwise end at it.
                    builder.RegisterDecorator<ICachePlugin>((c, p, plugin) => plugin is LensProfileCache
                        ? Tests.Recordings.Double<ICachePlugin>.Answering((name, args) => name.EndsWith("Async") ? Task.CompletedTask : null) : plugin);
                    replace?.Invoke(builder);
                },
                offline);
            // Of the plugins the program's start runs, the one that loads the stored offline sites and
            // the one that hands the session's devices on.
            session.Resolve<OfflineSiteInitializer>().Start();
            session.Resolve<SessionDeviceMediator>().Start();
            // Offline, the addresses lead to nothing (port 9 of this machine).
            var address = session.Service?.Address ?? new Uri("http://127.0.0.1:9/");
            session.Resolve<ISettingsService>().WriteSetting(session.Resolve<INorraRiaAddressesSetting>(), new NorraRiaAddresses
            {
                BaseAddressFormat = address + "{0}",
                VmsApiAddress = address + "vms/graphql",
                TokenizerServiceAddress = address.ToString(),
                CompanionStorageServiceAddress = address.ToString(),
                InDeviceDiagnosticsServiceAddress = address.ToString(),
                AuthorizationEndpoint = session.Service?.AuthorizationEndpoint,
                TokenEndpoint = session.Service?.TokenEndpoint,
                RevocationEndpoint = session.Service?.RevocationEndpoint,
            });
            // And, once the cloud's addresses are set (which their services take as they are made),
            // the one that fills the caches of each device the session gains, the one that keeps
            // which devices a firmware upgrade has triggered, and the one that ends a session's work
            // as it ends (a device the cloud deletes leaves the session under it).
            session.Resolve<AutomaticCacheRefresher>().Start();
            session.Resolve<FirmwareTriggeredStateService>().Start();
            session.Resolve<SessionEndingCancellationProvider>().Start();
            if (offline)
            {
                return session;
            }

            // The cloud relay process is not run here: its address leads to nothing (the stand-in's 404).
            session.Resolve<ICloudBridgeAddressStore>().Set(new Uri(address, "cloudbridge/"));
            session.Resolve<IAccessTokenStore>().Store(session.Service.IssueToken(), "refresh", TimeSpan.FromHours(1));
            // As the sign-in ends: the user is fetched and announced, which opens the event stream
            // that the plugin the program's start runs listens for.
            session.Resolve<EventMediatorStarter>().Start();
            var users = session.Resolve<ICurrentUserService>();
            Assert.True(await users.UpdateCurrentUserAsync());
            session.Resolve<IMediator>().NotifyNewData(new AccountChangedNotification(users.CurrentUser, AccountChangedAction.SignedIn));
            await session.Service.Subscribed.WaitAsync(TimeSpan.FromSeconds(10));
            return session;
        }

        public T Resolve<T>() => container.Resolve<T>();

        /// <summary>A site in the cloud (a folder of a new organization), made current.</summary>
        public async Task<Site> CreateCurrentSiteAsync(string name)
        {
            Assert.True((await Resolve<ICreateConnectOrganizationService>().CreateOrganizationAsync("Org", CancellationToken.None)).TryGetResult(out var organizationId));
            var folder = await Resolve<IFoldersClientWrapper>().CreateFolderAsync(name, organizationId, CancellationToken.None);

            var site = Resolve<ISiteService>().AddNewSite(folder.Name, folder.Id, organizationId);
            Assert.True(Resolve<ISiteService>().SetCurrentSite(site));
            return site;
        }

        /// <summary>
        /// A current site whose session holds a device that the cloud knows at an address (added
        /// through an agent claimed into the site), as logging in to the site gives it; the device's id.
        /// Enrolled, the device (at an address of this machine) joins the site as the setup wizard's
        /// onboarding has it join: the cloud's agent is downloaded, installed and started on it, and
        /// claimed into the site, and the device is added through it.
        /// </summary>
        public async Task<string> LogInWithDeviceAsync(string serialNumber, string name, string address, bool enrolled = false)
        {
            var site = await CreateCurrentSiteAsync("Yard");
            string id;
            if (enrolled)
            {
                id = await EnrolAsync(serialNumber, name, address);
            }
            else
            {
                var agent = await Resolve<ICommunicationAgentClient>().ClaimAgentAsync("agent-token", site.Id, site.OrganizationId, CancellationToken.None);
                id = (await Resolve<IDevicesClient>().AddDeviceAsync(serialNumber, name, address, new NetworkCredential("root", "pass"), agent.Data.Id, CancellationToken.None)).Data.Id;
            }

            Assert.Equal(LogInResult.Ok, await Resolve<ILogInService>().LogInAsync(site, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(20)));
            for (var i = 0; i < 200 && !Resolve<IDeviceService>().IsSerialNumberInSession((global::Common.SerialNumber)serialNumber); i++)
            {
                await Task.Delay(50);
            }

            return id;
        }

        /// <summary>The setup wizard's onboarding of a camera at an address into the current site; the device's id at the cloud.</summary>
        public async Task<string> EnrolAsync(string serialNumber, string name, string address)
        {
            var ct = CancellationToken.None;
            Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo(serialNumber, 80, ProtocolScheme.Http, address));
            var camera = new WizardCamera(name, serialNumber, new NetworkCredential("root", "pass"), new ConnectionInfo(80, ProtocolScheme.Http, address), "Camera", false, 1, "11.0.0",
                new HardwareId("0"), new DeviceCapabilities(), ProductType.Camera, new NameValueCollection(), ImmutableArray<ActionRule>.Empty, ImmutableArray<NetworkShare>.Empty,
                ImmutableArray<Disk>.Empty, TiltOrientation.Wall, ImmutableArray<FirmwareDeployment>.Empty, false, true);
            // The folder the agents are downloaded to, which the first download makes.
            System.IO.Directory.CreateDirectory(CameraCompanion.ApplicationUtilities.ApplicationPaths.Applications);
            Assert.All(await Resolve<IAgentAcapFileService>().DownloadRequiredAgentAcapsAsync(ImmutableArray.Create<WizardDevice>(camera), ct), d => Assert.True(d.succeeded));
            var device = await Resolve<IOnboardingService>().OnboardDeviceAsync(new OnboardingDevice(camera.SerialNumber, camera.Credentials, ProductType.Camera, name), ct);
            return device.Id;
        }

        /// <summary>
        /// The cloud relay process (stubs/p2pproxy), started as CloudBridgeRunner starts it (the runner
        /// itself reaches WPF's Application here) and given the access token; it ends with the session.
        /// </summary>
        public async Task StartRelayAsync()
        {
            relay = Resolve<ICloudBridgeProcessProvider>().Create();
            Assert.True(Resolve<global::NorraRia.ProcessHelper.IProcessService>().TryStartProcess(relay));
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!await Resolve<ICloudBridgeService>().UpdateAccessTokenAsync(Service.IssueToken(), CancellationToken.None))
            {
                Assert.True(DateTime.UtcNow < deadline && !relay.HasExited, "The relay did not start.");
                await Task.Delay(100);
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (relay != null)
            {
                relay.Kill();
                relay.WaitForExit();
            }

            await container.DisposeAsync();
            if (Service != null)
            {
                await Service.DisposeAsync();
            }
        }

        private sealed class DataFolder : ProductSetting<string>, IApplicationDataPath
        {
            public DataFolder(string path) : base(path)
            {
            }
        }

        /// <summary>DPAPI, which protects the stored tokens on Windows, is not on this machine.</summary>
        private sealed class NoProtection : IStringProtector
        {
            public string ProtectWithCurrentUser(string unprotectedText) => unprotectedText;

            public string ProtectWithLocalComputer(string unprotectedText) => unprotectedText;

            public string UnprotectWithLocalComputer(string protectedText) => protectedText;

            public string UnprotectWithCurrentUser(string protectedText) => protectedText;
        }
    }
}
