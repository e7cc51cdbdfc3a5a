/*
 * Backs a dialog that adds a camera or recorder from an address the user types, with an optional
 * password. Pressing OK takes a fresh cancellation token, strips the typed text down to a host and
 * port, and asks the device for its serial number. It tries basic device information first and
 * param.cgi second, then records the device's address and credentials against that serial number.
 * If the device reports that user setup is required, a root user with the default password is
 * created and the lookup is repeated. Cancel and unload both cancel and release the shared token
 * source under one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Windows.Input;
using CameraCompanion.Common.Constants;
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.Discovery;
using CameraCompanion.SetupWizard.Discovery.SerialFilter;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Common.Extensions;
using Common.NetUtilities;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Users;
using CommonProperties = Telvonex.Vapix.Parameters.Properties;
using User = Telvonex.Vapix.Users.User;

namespace CameraCompanion.Cameras.AddCameras.Private.AddManually;

internal class AddDeviceManuallyViewModel : DialogViewModelBase, IAddDeviceManuallyViewModel
{
    private readonly IIpAddressCache ipAddressCache;
    /// <summary>
    /// Guards cancellationTokenSource, because OK, Cancel and unload can each replace or clear it.
    /// </summary>
    private readonly object ctLock = new();
    private readonly IParamClientWrapper paramClientWrapper;
    private readonly INetworkCredentialsService networkCredentialsService;
    private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;
    private readonly IUsersClient usersClient;
    private readonly IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter;
    private readonly IDeviceService deviceService;
    /// <summary>
    /// Null until OK is first pressed, and again after Cancel or unload.
    /// </summary>
    private CancellationTokenSource? cancellationTokenSource;
    /// <summary>
    /// The only parameter requested on the param.cgi fallback.
    /// </summary>
    private static readonly ReadOnlyCollection<string> ParameterList =
        new(new List<string> { CommonProperties.System.SerialNumber });

    public AddDeviceManuallyViewModel(IIpAddressCache ipAddressCache,
        IParamClientWrapper paramClientWrapper,
        INetworkCredentialsService networkCredentialsService,
        IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
        IUsersClient usersClient,
        IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter,
        IDeviceService deviceService)
    {
        this.ipAddressCache = ipAddressCache;
        this.paramClientWrapper = paramClientWrapper;
        this.networkCredentialsService = networkCredentialsService;
        this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
        this.usersClient = usersClient;
        this.toNonCloudBridgeVapixDeviceConverter = toNonCloudBridgeVapixDeviceConverter;
        this.deviceService = deviceService;
        CancelCommand = new RelayCommand(HandleCancel);

        // Validate(), called from OnOkCanExecute, runs this validator over AddressText.
        RegisterValidators(() => AddressText, new NetworkAddressValidator());
    }
    public ICommand CancelCommand { get; }
    public string? AddressText
    {
        get => Get<string?>();
        set => Set(value);
    }

    public string? Password
    {
        get => Get<string?>();
        set => Set(value);
    }

    public string Message
    {
        get => Get<string>();
        private set => Set(value);
    }

    public bool IsWorking
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool DeviceNeedsPassword
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public DiscoveredDevice? Device
    {
        get => Get<DiscoveredDevice?>();
        set => Set(value);
    }

    public override void OnUnloaded()
    {
        DisposeCancellationTokenSource();
    }

    protected override async Task<bool> OnOkAsync()
    {
        // A new source is taken for each OK press, so a later Cancel stops the run that is in
        // progress.
        var ct = GetNewCancellationToken();
        return await AddManualAddressDeviceAsync(ct);
    }

    protected override bool OnOkCanExecute(object parameter)
    {
        // OK is enabled only for non-blank text that passes the registered validators. The parse
        // helpers rely on this when they dereference AddressText.
        return !string.IsNullOrWhiteSpace(AddressText) && Validate();
    }

    private void HandleCancel()
    {
        DisposeCancellationTokenSource();
    }

    private async Task<bool> AddManualAddressDeviceAsync(CancellationToken ct)
    {
        IsWorking = true;
        Message = Resources.AddDeviceManuallyDialog_Working;

        var address = ParseAddressFromSearchString();
        var port = ParsePortFromSearchString();
        Log.Debug($"Adding device manually with address: {address} and port {port}");
        var connectionInfo = new ConnectionInfo(port, ProtocolScheme.Http, address);

        // The user name is always the fixed default. A blank password falls back to the default
        // password.
        var telvonexCredentials = new NetworkCredential(DefaultCredentials.TelvonexUserName,
            string.IsNullOrWhiteSpace(Password) ? DefaultCredentials.DefaultTelvonexPassword : Password);

        try
        {
            return await TryFetchDeviceInfoAsync(connectionInfo, telvonexCredentials, ct);
        }
        catch (UserSetupRequiredException)
        {
            Log.Info("User setup required. Performing setup.");
            return await SetupRootUserAndRetryAsync(connectionInfo, ct);
        }
        finally
        {
            // Clears the busy flag on every path, including after the setup and retry.
            IsWorking = false;
        }
    }

    private async Task<bool> TryFetchDeviceInfoAsync(ConnectionInfo connectionInfo, NetworkCredential credentials, CancellationToken ct)
    {
        try
        {
            // A null from basic device information (empty serial number or another VAPIX error)
            // moves on to param.cgi. Invalid credentials, user setup required and no contact
            // propagate without the fallback.
            var device = await GetBasicDeviceInfoAsync(connectionInfo, credentials, ct)
                         ?? await GetParamCgiDeviceInfoAsync(connectionInfo, credentials, ct);

            if (device is null)
            {
                Message = Resources.AddManuallyError;
                return false;
            }

            // A device whose serial number is already in the session is rejected before any cache
            // is changed.
            if (deviceService.IsSerialNumberInSession((SerialNumber)device.Identifier))
            {
                Message = Resources.AddManuallyDeviceInSite;
                return false;
            }

            // Both caches are keyed by serial number, so a device added again overwrites its
            // earlier entries.
            AddOrUpdateConnectionInfoCache(device);
            networkCredentialsService.AddOrUpdate((SerialNumber)device.Identifier, credentials, AuthenticationMode.Digest);

            Device = device;
            return true;
        }
        catch (InvalidCredentialsException)
        {
            // Asks the user for a password. The flag is never reset to false here.
            DeviceNeedsPassword = true;
            Message = Resources.AddManuallyCredentials;
        }
        catch (OperationCanceledException)
        {
            Message = Resources.AddDeviceManuallyDialog_Cancelled;
        }
        catch (VapixException e) when (e.IsNot<UserSetupRequiredException>())
        {
            Message = Resources.AddManuallyError;
            Log.Warn($"Failed to contact device via manual add. {e}");
        }

        return false;
    }

    private async Task<DiscoveredDevice?> GetBasicDeviceInfoAsync(ConnectionInfo connectionInfo, NetworkCredential credentials, CancellationToken ct)
    {
        try
        {
            var deviceInfo = await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(connectionInfo, credentials, ct);

            if (deviceInfo.SerialNumber.IsEmpty)
            {
                Log.Warn("Failed to contact device via manual add. Could not retrieve serial number from BasicDeviceInfo.cgi.");
                return null;
            }

            // The name joins the serial number and the product short name. Only
            // ProductType.PritaRo maps to DeviceType.PritaRo, and every other type is generic.
            return new DiscoveredDevice((string)deviceInfo.SerialNumber,
                connectionInfo.Address,
                connectionInfo.Port,
                (string)deviceInfo.SerialNumber + deviceInfo.ProductShortName,
                deviceInfo.ProductType == ProductType.PritaRo ? DeviceType.PritaRo : DeviceType.GenericTelvonexDevice,
                null);
        }
        catch (VapixException e) when (e.IsNot<UserSetupRequiredException, InvalidCredentialsException, NoContactException>())
        {
            Log.Debug("Could not get basic device info from device, falling back to param.cgi.");
        }

        return null;
    }

    private async Task<DiscoveredDevice?> GetParamCgiDeviceInfoAsync(ConnectionInfo connectionInfo, NetworkCredential credentials, CancellationToken ct)
    {
        // Any exceptions here are not caught in this method and reach the handlers in
        // TryFetchDeviceInfoAsync.
        var parameters = await paramClientWrapper.GetParametersAsync(connectionInfo, credentials, ParameterList, ct);

        var serialNumber = parameters[CommonProperties.System.SerialNumber];

        if (string.IsNullOrWhiteSpace(serialNumber))
        {
            Log.Warn("Failed to contact device via manual add. Could not retrieve serial number from param.cgi.");
            return null;
        }

        // param.cgi gives no product name, so the serial number is also used as the name.
        return new DiscoveredDevice(serialNumber, connectionInfo.Address, connectionInfo.Port,
            serialNumber, DeviceType.GenericTelvonexDevice, null);
    }

    private async Task<bool> SetupRootUserAndRetryAsync(ConnectionInfo connectionInfo,CancellationToken ct)
    {
        // The user-creation call uses the default network credential, not the password that was
        // typed.
        var deviceInfo = toNonCloudBridgeVapixDeviceConverter
            .ToVapixDevice(connectionInfo, DefaultCredentials.DefaultNetworkCredential);

        var user = new User(DefaultCredentials.TelvonexUserName, UserGroup.Root, true,
            DefaultCredentials.DefaultTelvonexPassword);

        try
        {
            await usersClient.AddUserAsync(deviceInfo, user, ct);
        }
        catch (OperationCanceledException)
        {
            Message = Resources.AddDeviceManuallyDialog_Cancelled;
            return false;
        }
        catch (VapixException e)
        {
            Message = Resources.AddManuallyError;
            Log.Error($"Error when trying to add user to device at {connectionInfo.Address}. {e}");
            return false;
        }

        // The retry uses the default network credential, so those credentials are cached for the
        // device if it succeeds.
        return await TryFetchDeviceInfoAsync(connectionInfo, DefaultCredentials.DefaultNetworkCredential, ct);
    }

    private void AddOrUpdateConnectionInfoCache(DiscoveredDevice device)
    {
        // An existing entry is updated with the new port and IPv4 address. A new entry always uses
        // HTTP.
        if (ipAddressCache.HasConnectionInfo((SerialNumber)device.Identifier))
        {
                var updatedConnectionInfo = ipAddressCache.Get((SerialNumber)device.Identifier).With(device.Port, ipv4Address: device.Ipv4Address);
                ipAddressCache.AddOrUpdate(updatedConnectionInfo);
        }
        else
        {
            ipAddressCache.AddOrUpdate(new DeviceAddressInfo((SerialNumber)device.Identifier, device.Port, ProtocolScheme.Http,
                device.Ipv4Address));
        }
    }

    private string ParseAddressFromSearchString()
    {
        RemoveAddressPrefix();
        RemoveSlashSuffix();
        // Text with anything other than exactly one colon is kept whole as the host, for example
        // an IPv6 literal.
        return !string.IsNullOrWhiteSpace(AddressText)
            ? (AddressText.Split(':') is { Length: 2 } parts ? parts[0] : AddressText).Trim()
            : string.Empty;
    }

    private uint ParsePortFromSearchString()
    {
        if (string.IsNullOrWhiteSpace(AddressText))
        {
            // Port 80 is used for blank text, a missing or empty port, or a port that is not a
            // valid unsigned number, such as "host:abc".
            return 80;
        }

        var addressAndPort = AddressText.Split(':');

        if (addressAndPort.Length == 2 &&
            !string.IsNullOrWhiteSpace(addressAndPort[1]) &&
            uint.TryParse(addressAndPort[1].Trim(), out var parsedPort))
        {
            return parsedPort;
        }

        return 80;
    }

    private void RemoveAddressPrefix()
    {
        if (AddressText!.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
        {
            AddressText = AddressText.Substring("http://".Length);
        }
    }

    private void RemoveSlashSuffix()
    {
        // Removes one trailing slash, so "host//" becomes "host/".
        if (AddressText!.EndsWith('/'.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
        {
            AddressText = AddressText.Substring(0, AddressText.Length - 1);
        }
    }

    private CancellationToken GetNewCancellationToken()
    {
        lock (ctLock)
        {
            cancellationTokenSource = new CancellationTokenSource();
            return cancellationTokenSource.Token;
        }
    }

    private void DisposeCancellationTokenSource()
    {
        lock (ctLock)
        {
            // The source is cancelled before it is disposed so that pending awaits see the
            // cancellation. It is set to null so that later calls do nothing.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;
        }
    }
}
