/*
 * Sets up the remote-access agent on a device during onboarding and returns the agent id. For a
 * device whose agent is hosted externally, the existing agent id is only looked up. Otherwise the
 * agent proxy is set, and the agent is registered to get a token and an identity. The token then
 * claims the agent for the current site, while a parallel wait watches for the agent to connect.
 * Retries pause 10 seconds and stop after 20 attempts. Failures surface as OnboardingException, or
 * as GatewayTimeoutException after repeated gateway timeouts during registration.
 */
namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Communication;
using global::NorraRia.Internal;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Common.Delay;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Devices;
using global::Common;
using global::Common.Net;
using Newtonsoft.Json;
using ICommunicationAgentService = CameraCompanion.NorraRia.Communication.ICommunicationAgentService;
using IUriHelper = global::NorraRia.Internal.IUriHelper;

internal sealed class WizardAgentConfigurationService : IWizardAgentConfigurationService
{
    /// <summary>
    /// Prefix joined with the device serial number to form the registered agent name; for example,
    /// serial ABC123 gives Agent-ABC123.
    /// </summary>
    private const string AgentSuffix = "Agent-";
    private const int MaxRetryAttempts = 20;
    /// <summary>
    /// Counts gateway-timeout failures across all registration attempts, not only consecutive ones.
    /// </summary>
    private const int DeviceGatewayTimeoutErrorMaxAttempts = 3;

    private readonly IDeploymentAgentClient deploymentAgentClient;
    private readonly ICommunicationAgentService communicationAgentService;
    private readonly ISiteService siteService;
    private readonly IDelayService delayService;
    private readonly IDevicesClientWrapper devicesClientWrapper;
    private readonly IIpv6DeviceStorageService ipv6DeviceStorageService;
    private readonly IProxyProvider proxyProvider;
    private readonly IUriHelper uriHelper;
    private readonly IDeviceAwaiter deviceAwaiter;
    private readonly TimeSpan retryDelay = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Upper bound passed to the device awaiter while waiting for the registered agent to connect
    /// during the claim.
    /// </summary>
    private readonly TimeSpan agentConnectedTimeout = TimeSpan.FromSeconds(120);

    public WizardAgentConfigurationService(
        IDeploymentAgentClient deploymentAgentClient,
        ICommunicationAgentService communicationAgentService,
        ISiteService siteService,
        IDelayService delayService,
        IDevicesClientWrapper devicesClientWrapper,
        IIpv6DeviceStorageService ipv6DeviceStorageService,
        IProxyProvider proxyProvider,
        IUriHelper uriHelper,
        IDeviceAwaiter deviceAwaiter)
    {
        this.deploymentAgentClient = deploymentAgentClient;
        this.communicationAgentService = communicationAgentService;
        this.siteService = siteService;
        this.delayService = delayService;
        this.devicesClientWrapper = devicesClientWrapper;
        this.ipv6DeviceStorageService = ipv6DeviceStorageService;
        this.proxyProvider = proxyProvider;
        this.uriHelper = uriHelper;
        this.deviceAwaiter = deviceAwaiter;
    }

    public async Task<string>
        ConfigureApplicationAsync(OnboardingDevice onboardingDevice, CancellationToken ct)
    {
        Log.Info($"Configuring NorraRia Agent on device {onboardingDevice}.");

        // A device whose agent runs elsewhere skips the proxy, registration and claim steps. Its
        // agent id comes from the devices client, and a failed lookup ends onboarding with
        // OnboardingException.
        if (onboardingDevice.TryGetExternalAgentHost(out var externalDeviceSerialNumber))
        {
            Log.Info($"Retrieving agent id for device {externalDeviceSerialNumber}.");
            var getDeviceResponse = await devicesClientWrapper.GetDeviceAsync(externalDeviceSerialNumber, ct);
            if (!getDeviceResponse.TryGetResult(out var deviceInfo))
            {
                throw LogAndCreateException($"Unable to retrieve agent id for {externalDeviceSerialNumber}");
            }

            Log.Info($"Successfully configured NorraRia Agent on device {onboardingDevice}.");

            return deviceInfo.AgentId;
        }

        // The claim request needs the site's id and organization id, and this check runs before
        // any change is made on the device.
        if (!siteService.TryGetCurrentSite(out var currentSite))
        {
            throw LogAndCreateException("The current site is null.");
        }

        // The proxy is chosen for the deployment API address and set on the agent before
        // registration and claim run.
        await SetProxyAsync(onboardingDevice, ct);

        // Registration yields a token, which is used to claim the agent, and an identity, which is
        // used to watch for its connection.
        var deploymentAgentInfo = await RegisterAgentAsync(onboardingDevice, ct);

        var communicationAgent = await ClaimAgentAsync(deploymentAgentInfo, onboardingDevice, currentSite, ct);

        Log.Info($"Successfully claimed agent for device {onboardingDevice}.");

        Log.Info($"Successfully configured NorraRia Agent on device {onboardingDevice}.");

        return communicationAgent.Id;
    }

    public async Task<string> TryGetOnboardingAddressAsync(OnboardingDevice device, CancellationToken ct)
    {
        if (device.TryGetExternalAgentHost(out _))
        {
            var ipv6Address = await ipv6DeviceStorageService.TryEnableIpv6AndWaitForDeviceAsync(device, ct);
            if (!string.IsNullOrWhiteSpace(ipv6Address))
            {
                Log.Info($"{device} will be using IPv6 address {ipv6Address}.");
                return string.Format(CultureInfo.InvariantCulture, "http://[{0}%25br0]:80", ipv6Address);
            }

            Log.Warn($"IPv6 address not available for {device}.");
            return null;
        }

        return string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:80");
    }

    private async Task SetProxyAsync(OnboardingDevice device, CancellationToken ct)
    {
        // An empty relative path builds the deployment API base address, and the proxy provider
        // uses it to decide whether a proxy is needed.
        var connectPingUri = this.uriHelper.BuildEncodedUrl(ConnectService.DeploymentApi, string.Empty);
        var proxy = await this.proxyProvider.TryGetProxyUriToUseAsync(connectPingUri, ct);
        if (proxy == null)
        {
            Log.Info($"No proxy needed for NorraRia agent on device {device}.");
            return;
        }

        // Up to 20 tries with a 10-second pause between them and none after the last, so at most
        // 190 seconds of waiting before the OnboardingException is thrown.
        for (var attempt = 1; attempt <= MaxRetryAttempts; attempt++)
        {
            Log.Info($"Setting NorraRia agent proxy {proxy.AbsoluteUri} on device {device}.");
            if (await this.deploymentAgentClient.SetProxyAsync(device, proxy.AbsoluteUri, ct))
            {
                Log.Info($"Successfully set proxy on agent on {device}.");
                return;
            }

            Log.Info($"Failed to set proxy on agent on device {device}. Attempt: {attempt}.");
            if (attempt < MaxRetryAttempts)
            {
                await this.delayService.WaitAsync(this.retryDelay, ct);
            }
        }

        throw LogAndCreateException($"Failed to set proxy on NorraRia Deployment agent on device {device}.");
    }

    private async Task<DeploymentAgentInfo> RegisterAgentAsync(Device device, CancellationToken ct)
    {
        Log.Info($"Registering NorraRia Deployment agent on device {device}.");

        // Holds the error of each failed attempt; its count drives both the retry limit and the
        // gateway-timeout check.
        var failedAttempts = new List<DeviceAgentResponseError>();
        while (failedAttempts.Count < MaxRetryAttempts)
        {
            // Delays only before retries, never before the first attempt.
            if (failedAttempts.Count > 0)
            {
                await this.delayService.WaitAsync(this.retryDelay, ct);
            }

            var response = await deploymentAgentClient.RegisterAgentAsync(device, AgentSuffix + device.SerialNumber, ct);
            if (response.TryGetResult(out var agentInfo))
            {
                Log.Info($"Agent successfully registered on NorraRia on device {device}.");
                return agentInfo;
            }

            failedAttempts.Add(response.Error);
            Log.Info($"Failed to register agent on device {device}."
                     + $" Reason: {response.Error}."
                     + $" Attempt: {failedAttempts.Count}.");

            // Stops early once three gateway-timeout errors have built up. For example, errors
            // Timeout, Other, Timeout, Timeout end on the fourth attempt with
            // GatewayTimeoutException instead of using all 20 tries.
            if (failedAttempts.Count(e => e == DeviceAgentResponseError.DeviceGatewayTimeoutError) >= DeviceGatewayTimeoutErrorMaxAttempts)
            {
                throw LogAndCreateGatewayTimeoutException($"Failed to register NorraRia Deployment agent on device {device}."
                                                          + " The device has no internet access");
            }
        }

        // Reached after 20 failures with fewer than three gateway timeouts among them.
        throw LogAndCreateException(
            $"Failed to register NorraRia Deployment agent on device {device}.");
    }

    private async Task<CommunicationAgent> ClaimAgentAsync(
        DeploymentAgentInfo deploymentAgentInfo,
        Device device,
        Site currentSite,
        CancellationToken ct)
    {
        // A linked source lets the agent wait be canceled on its own while still following the
        // caller's token; it is handed to the helper along with both tasks and disposed when the
        // method returns.
        using var waitForAgentCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        // The connection wait starts before the claim request, so the two run at the same time.
        var agentConnectionEstablished = deviceAwaiter.WaitForAgentResourceConnectedAsync(
            deploymentAgentInfo.Identity,
            this.agentConnectedTimeout,
            waitForAgentCts.Token);

        Log.Info($"Claiming NorraRia Deployment agent on device {device}.");

        var claimAgentResponse = await RemoteCallTaskHelper.WaitForCompletedAsync(
            this.communicationAgentService.ClaimAgentAsync(
                device,
                deploymentAgentInfo.Token,
                currentSite.Id,
                currentSite.OrganizationId,
                ct),
            agentConnectionEstablished,
            waitForAgentCts);

        if (!claimAgentResponse.TryGetResult(out var communicationAgent))
        {
            throw LogAndCreateException($"Failed to claim NorraRia deployment agent on device {device}.");
        }

        return communicationAgent;
    }

    /// <summary>
    /// Logs the message as a warning and returns the exception for the caller to throw, so call
    /// sites read as throw LogAndCreateException(...).
    /// </summary>
    private static OnboardingException LogAndCreateException(string errorMessage)
    {
        Log.Warn(errorMessage);
        return new OnboardingException(errorMessage);
    }

    private static GatewayTimeoutException LogAndCreateGatewayTimeoutException(string errorMessage)
    {
        Log.Warn(errorMessage);
        return new GatewayTimeoutException(errorMessage);
    }
}

/// <summary>
/// Token and identity returned by agent registration; both are marked required, so JSON
/// deserialization fails when either is missing or null.
/// </summary>
internal sealed class DeploymentAgentInfo
{
    public DeploymentAgentInfo(string token, string identity)
    {
        this.Token = token;
        this.Identity = identity;
    }

    [JsonProperty(Required = Required.Always)]
    public string Token { get; }

    [JsonProperty(Required = Required.Always)]
    public string Identity { get; }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "Agent token: {0}, id: {1}", this.Token, this.Identity);
    }
}
