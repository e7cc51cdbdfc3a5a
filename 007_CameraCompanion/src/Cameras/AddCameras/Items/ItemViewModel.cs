/*
 * Backs one row in the list of devices found for adding. The row starts read-only in the Working
 * state. ContactDeviceAsync fetches device info through the retry service and maps each failure to
 * a status. On success it fills in model, firmware, credentials and a builder, which
 * CreateWizardDevice later combines with the current Name. Selection is blocked while read-only
 * and, for cameras and door stations, also goes through a shared camera limit counter. The name
 * can be edited in place and sent to the friendly name service, and a comma-joined FilterString is
 * rebuilt when any property it contains changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CameraCompanion.Cameras.AddCameras.Private;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Constants;
using CameraCompanion.Common.Retries;
using CameraCompanion.Credentials;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Webpage;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.SetupWizard.Service;
using CameraCompanion.Wizard.Dialog;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;
using HardwareId = Telvonex.Firmware.FirmwareInfo.HardwareId;

namespace CameraCompanion.Cameras.AddCameras.Items
{
    internal sealed class ItemViewModel : SelectableItemViewModelBase, IItemViewModel
    {
        /// <summary>
        /// Attempt count handed to the retry service in TryGetDeviceInfoAsync, together with
        /// retryDelay.
        /// </summary>
        private const int MaxContactAttempts = 3;

        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IAddDeviceInfoRetriever addDeviceInfoRetriever;
        private readonly ISupportedDeviceService supportedDeviceService;
        private readonly IUsedPasswordsLookupService usedPasswordsLookupService;
        private readonly ISnapshotService snapshotService;
        private readonly IDialogDisplayer dialogDisplayer;
        private readonly IRetryService retryService;
        private readonly ICameraLimitTracker cameraLimitTracker;
        private readonly Func<DeviceWebpageServiceParameters, IDeviceWebpageService> deviceWebpageServiceProvider;
        private readonly IDeviceFriendlyNameService deviceFriendlyNameService;

        /// <summary>
        /// Wait passed to the retry service between contact attempts.
        /// </summary>
        private readonly TimeSpan retryDelay = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Set only by PopulateViewModel once device info arrives, and null until then, so
        /// CreateWizardDevice needs a contact that got at least that far.
        /// </summary>
        private IWizardDeviceBuilder wizardDeviceBuilder;
        /// <summary>
        /// What ReadMoreCommand runs. It is a no-op at the start and after success, and a dialog
        /// closure after a failure that has more to explain. Each contact outcome replaces it
        /// except rejected credentials, which leave the previous one in place.
        /// </summary>
        private Action readMoreAction;

        public ItemViewModel(ItemParameters parameters,
            INetworkCredentialsService networkCredentialsService,
            IAddDeviceInfoRetriever addDeviceInfoRetriever,
            ISupportedDeviceService supportedDeviceService,
            IUsedPasswordsLookupService usedPasswordsLookupService,
            ISnapshotService snapshotService,
            IDialogDisplayer dialogDisplayer,
            IRetryService retryService,
            ICameraLimitTracker cameraLimitTracker,
            Func<DeviceWebpageServiceParameters, IDeviceWebpageService> deviceWebpageServiceProvider,
            IDeviceFriendlyNameService deviceFriendlyNameService)
        {
            this.networkCredentialsService = networkCredentialsService;
            this.addDeviceInfoRetriever = addDeviceInfoRetriever;
            this.supportedDeviceService = supportedDeviceService;
            this.usedPasswordsLookupService = usedPasswordsLookupService;
            this.snapshotService = snapshotService;
            this.dialogDisplayer = dialogDisplayer;
            this.retryService = retryService;
            this.cameraLimitTracker = cameraLimitTracker;
            this.deviceWebpageServiceProvider = deviceWebpageServiceProvider;
            this.deviceFriendlyNameService = deviceFriendlyNameService;

            ConnectionInfo = parameters.ConnectionInfo;
            SerialNumber = parameters.SerialNumber;
            ProductType = parameters.ProductType;

            // Until contact succeeds, the item holds the default credentials and is Working and
            // read-only, so IsSelected ignores any attempt to tick it.
            Credentials = DefaultCredentials.DefaultNetworkCredential;
            Status = DeviceItemStatus.Working;
            IsReadOnly = true;
            // The name it is given (the serial number where none is given) until an edit changes it.
            Name = parameters.Name;
            PendingName = Name;
            readMoreAction = DoNothing();

            EditNameCommand = new RelayCommand(ExecuteEditName);
            ConfirmEditCommand = new RelayCommandAsync(ExecuteConfirmEditAsync);
            CancelEditCommand = new RelayCommand(ExecuteCancelEdit);
            ReadMoreCommand = new RelayCommand(ExecuteReadMore);

            // The first call fills FilterString for the initial values. The handler then keeps it
            // current, and Dispose removes the subscription.
            UpdateFilterString();
            PropertyChanged += UpdateFilterString;
        }

        public ICommand EditNameCommand { get; }
        public ICommand ConfirmEditCommand { get; }
        public ICommand CancelEditCommand { get; }
        public ICommand ReadMoreCommand { get; }

        public string PendingName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Selection is refused while read-only. Devices other than cameras and door stations
        /// toggle freely. For those two types, a change is applied only on a real transition and
        /// only if the camera limit tracker returns true. Setting true on an already selected
        /// camera therefore does not count it twice, and a false from the tracker leaves the old
        /// value.
        /// </summary>
        public bool IsSelected
        {
            get => Get<bool>();
            set
            {
                if (IsReadOnly)
                {
                    return;
                }

                if (ProductType != ProductType.Camera && ProductType != ProductType.DoorStation)
                {
                    Set(value);
                    return;
                }

                if (value && !IsSelected && cameraLimitTracker.IncrementCounter())
                {
                    Set(true);
                }
                else if (!value && IsSelected && cameraLimitTracker.DecreaseCounter())
                {
                    Set(false);
                }
            }
        }

        public bool IsEditing
        {
            get => Get<bool>();
            set => Set(value);
        }

        public DeviceItemStatus Status
        {
            get => Get<DeviceItemStatus>();
            private set => Set(value);
        }

        public ConnectionInfo ConnectionInfo
        {
            get => Get<ConnectionInfo>();
            private set => Set(value);
        }

        public SerialNumber SerialNumber
        {
            get => Get<SerialNumber>();
            private set => Set(value);
        }

        public ProductType ProductType
        {
            get => Get<ProductType>();
            private set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public System.Windows.Media.ImageSource Snapshot
        {
            get => Get<System.Windows.Media.ImageSource>();
            private set => Set(value);
        }

        public string ModelName
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Plain auto-property, so changes to it raise no notification of their own.
        /// </summary>
        public string FilterString { get; private set; }

        public Uri MaintenanceUri { get; private set; }

        /// <summary>
        /// Default credentials until device info is received and PopulateViewModel replaces them
        /// with the info's credential.
        /// </summary>
        public NetworkCredential Credentials { get; private set; }

        public bool IsRestoreNeeded { get; private set; }

        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// True only after a contact ends with status Ok, since ContactDeviceAsync clears
        /// IsReadOnly in that case alone.
        /// </summary>
        public bool IsAddable => !IsReadOnly;

        /// <summary>
        /// Uses the name as it stands now, edits included, and the credentials from the device
        /// info. Needs wizardDeviceBuilder to have been set by PopulateViewModel.
        /// </summary>
        public SetupWizard.WizardDevice CreateWizardDevice()
        {
            return wizardDeviceBuilder.Create(Name, Credentials);
        }

        public void Dispose()
        {
            PropertyChanged -= UpdateFilterString;
        }

        /// <summary>
        /// An item that is already Ok is left alone. Otherwise it is locked and set to Working
        /// while the device is queried. A null password means the credentials stored for this
        /// serial number (or the default); a given password is paired with the default user name.
        /// On return the item is unlocked only if the status ended as Ok, which PopulateViewModel
        /// sets after the support check passes.
        /// </summary>
        public async Task ContactDeviceAsync(CancellationToken ct, string password = null)
        {
            if (Status == DeviceItemStatus.Ok)
            {
                Debug($"Tried to unlock already unlocked device {SerialNumber}");
                return;
            }

            Status = DeviceItemStatus.Working;
            IsReadOnly = true;
            var credentials = password is null
                ? networkCredentialsService.GetCredentialsOrDefault(SerialNumber)
                : new NetworkCredential(DefaultCredentials.TelvonexUserName, password);

            // A typed password is stored with Digest mode before the attempt, so it stays stored
            // even when the attempt then fails.
            if (password is not null)
            {
                networkCredentialsService.AddOrUpdate(SerialNumber, credentials, AuthenticationMode.Digest);
            }
            
            var addDeviceInfo = await TryGetDeviceInfoAsync(credentials, password is not null, ct);
            if (addDeviceInfo != null)
            {
                PopulateViewModel(addDeviceInfo);
                // Reached whenever device info came back, even when PopulateViewModel has just
                // marked the device NotSupported.
                usedPasswordsLookupService.AddPassword(credentials.Password);
            }

            IsReadOnly = Status != DeviceItemStatus.Ok;
        }

        /// <summary>
        /// Returns device info or null; on null the status is already set. Refused Digest gives
        /// NotSupported. Rejected credentials give WrongPassword or NoPassword, depending on
        /// whether the user typed a password. A null result or any other non-fatal exception gives
        /// Error, while fatal exceptions propagate to the caller.
        /// </summary>
        private async Task<AddDeviceInfo> TryGetDeviceInfoAsync(NetworkCredential credentials, 
            bool passwordProvided, CancellationToken ct)
        {
            try
            {
                var addDeviceInfo = await retryService.RetryAsync(
                    () => addDeviceInfoRetriever.GetAsync(SerialNumber, credentials, ProductType, ct),
                    MaxContactAttempts,
                    retryDelay,
                    ct,
                    null,
                    null,
                    e => e is DigestNotSupportedException or InvalidCredentialsException);

                if (addDeviceInfo != null)
                {
                    return addDeviceInfo;
                }
            }
            catch (DigestNotSupportedException e)
            {
                Warn("Device does not support Digest {0}:{1}, {2}", ConnectionInfo.Address, ConnectionInfo.Port,
                    e.Message);
                readMoreAction = OpenReadMoreDialog();
                Status = DeviceItemStatus.NotSupported;
                return null;
            }
            catch (InvalidCredentialsException e)
            {
                Warn("Invalid password on device {0}:{1}, {2}", ConnectionInfo.Address, ConnectionInfo.Port, e);
                // A rejected password the user just typed is wrong; a rejected stored or default
                // one means no usable password is known yet.
                Status = passwordProvided
                    ? DeviceItemStatus.WrongPassword
                    : DeviceItemStatus.NoPassword;
                return null;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Warn($"Could not retrieve device info for {SerialNumber}, {e}");
            }

            // Reached when the retry service returned null or a non-fatal exception was logged
            // above.
            Status = DeviceItemStatus.Error;
            readMoreAction = OpenReadMoreDialog();
            return null;
        }

        /// <summary>
        /// Copies every field before the support check, so the read-more dialog shows the device's
        /// real values, since it reads FirmwareVersion, ModelName and ProductType only when opened.
        /// ProductType is replaced by what the device reports, which also decides whether
        /// IsSelected goes through the camera limit tracker.
        /// </summary>
        private void PopulateViewModel(AddDeviceInfo addDeviceInfo)
        {
            Credentials = addDeviceInfo.NetworkCredential;
            FirmwareVersion = addDeviceInfo.FirmwareVersion;
            // FirmwareVersion raises no change event, but this ModelName assignment does, so the
            // filter string rebuilt here already includes the new firmware.
            ModelName = addDeviceInfo.ModelName;
            ProductType = addDeviceInfo.ProductType;
            wizardDeviceBuilder = addDeviceInfo.WizardDeviceBuilder;
            IsRestoreNeeded = addDeviceInfo.IsRestoreNeeded;
            
            if (!supportedDeviceService.IsSupported(
                    addDeviceInfo.SerialNumber,
                    addDeviceInfo.ProductType,
                    addDeviceInfo.FirmwareVersion,
                    addDeviceInfo.HighestAvailableFirmwareVersion))
            {
                Status = DeviceItemStatus.NotSupported;
                readMoreAction = OpenReadMoreDialog(addDeviceInfo.HardwareId, 
                    addDeviceInfo.HighestAvailableFirmwareVersion);
                return;
            }
            
            // Only supported devices get a webpage service. It is built from the connection, the
            // updated product type and addDeviceInfo.AcaInfo, and gives the maintenance page.
            var deviceWebpageService = deviceWebpageServiceProvider(new DeviceWebpageServiceParameters(
                ConnectionInfo,
                ProductType,
                addDeviceInfo.AcaInfo));

            MaintenanceUri = deviceWebpageService.MaintenanceUri;
            Status = DeviceItemStatus.Ok;
            if (ProductType == ProductType.Camera || ProductType == ProductType.DoorStation)
            {
                // The snapshot is fetched without awaiting, so Status is already Ok before the
                // image arrives; a faulted task is left to FailOnFaulted.
                UpdateSnapshotAsync().FailOnFaulted();
            }

            readMoreAction = DoNothing();
        }

        /// <summary>
        /// hardwareId and highestAvailableFirmwareVersion are fixed when the closure is made.
        /// FirmwareVersion, ModelName and ProductType are read from the item only when the dialog
        /// opens. The failure paths in TryGetDeviceInfoAsync rely on the null defaults.
        /// </summary>
        private Action OpenReadMoreDialog(HardwareId hardwareId = null, string highestAvailableFirmwareVersion = null)
        {
            return () => dialogDisplayer.ShowReadMoreDialog(hardwareId, FirmwareVersion,
                highestAvailableFirmwareVersion, ModelName, ProductType);
        }

        /// <summary>
        /// IsSelected is in the list because Name appears in the filter only while the item is
        /// selected.
        /// </summary>
        private void UpdateFilterString(object sender, PropertyChangedEventArgs args)
        {
            if (new[]
            {
                nameof(IsSelected), nameof(Name), nameof(SerialNumber), nameof(ConnectionInfo), nameof(ModelName),
                nameof(FirmwareVersion), nameof(ProductType)
            }.Contains(args.PropertyName))
            {
                UpdateFilterString();
            }
        }

        private void UpdateFilterString()
        {
            // Fields are joined with commas, and null fields come out empty. Before contact, an
            // unselected camera gives an empty first field, the serial, the connection, two empty
            // fields for model and firmware, then the product type's nice name.
            FilterString = string.Join(",",
                IsSelected ? Name : string.Empty,
                (string)SerialNumber,
                ConnectionInfo.ToString(),
                ModelName,
                FirmwareVersion,
                ProductType.ToNiceName(true));
        }

        private static Action DoNothing()
        {
            return () => { };
        }

        /// <summary>
        /// Asks for channel 0 of this serial number with no cancellation and stores whatever the
        /// service returns, replacing any earlier image.
        /// </summary>
        private async Task UpdateSnapshotAsync()
        {
            Snapshot = await snapshotService.TryGetSnapshotAsBitmapAsync(new Camera(SerialNumber, 0), CancellationToken.None);
        }

        private void ExecuteEditName()
        {
            IsEditing = true;
        }

        /// <summary>
        /// A blank or whitespace-only pending name keeps the current one. The friendly name service
        /// is called only when the name changed under ordinal comparison, so a change of letter
        /// case alone is still sent.
        /// </summary>
        private async Task ExecuteConfirmEditAsync()
        {
            IsEditing = false;

            var oldName = Name;
            Name = string.IsNullOrWhiteSpace(PendingName) ? Name : PendingName;

            var hasChanged = !string.Equals(oldName, Name, StringComparison.Ordinal);
            if (hasChanged)
            {
                await deviceFriendlyNameService.TryUpdateAsync(SerialNumber, Name, CancellationToken.None)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Discards the typed text by copying Name back into PendingName.
        /// </summary>
        private void ExecuteCancelEdit()
        {
            IsEditing = false;
            PendingName = Name;
        }

        private void ExecuteReadMore()
        {
            readMoreAction();
        }
    }
}
