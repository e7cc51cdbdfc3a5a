/*
 * Sends proxy settings and registration names to the deployment agent on a device over HTTP and
 * turns the outcome into a result for onboarding. Each call asks the request builder for a URI and
 * JSON body, sends a usage telemetry event, and then posts through the basic-authentication web
 * client. Failures are logged and reported to telemetry before being mapped to false or to a
 * failed ServiceResponse. Only WebException, and for registration also JsonException, is caught,
 * so other exceptions reach the caller.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.Net;
using Newtonsoft.Json;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    internal sealed class DeploymentAgentClient : IDeploymentAgentClient
    {
        private readonly IBasicAuthenticationWebTaskClient webTaskClient;
        private readonly IDeploymentAgentRequestBuilder deploymentAgentRequestBuilder;
        /// <summary>
        /// Used only for the registration post, giving the device up to 30 seconds to answer.
        /// </summary>
        private readonly TimeSpan registerAgentPostTimeout = TimeSpan.FromSeconds(30);

        public DeploymentAgentClient(IBasicAuthenticationWebTaskClient webTaskClient, IDeploymentAgentRequestBuilder deploymentAgentRequestBuilder)
        {
            this.webTaskClient = webTaskClient;
            this.deploymentAgentRequestBuilder = deploymentAgentRequestBuilder;
        }

        /// <summary>
        /// Returns true once the post finishes without a WebException, and the response body is
        /// ignored; false means the failure was already logged and tracked.
        /// </summary>
        public async Task<bool> SetProxyAsync(OnboardingDevice device, string proxy, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(proxy, nameof(proxy));

            try
            {
                Request setRequest = deploymentAgentRequestBuilder.SetProxyRequest(device, proxy);
                // Usage is recorded before the post, so a failed attempt produces both a usage
                // event and an error event.
                TelemetryHelper.SendSetProxyUsageTelemetry(device.SerialNumber);

                await webTaskClient.PostStringAsync(setRequest.Uri, setRequest.Payload, device.Credentials, ct);
            }
            catch (WebException error)
            {
                TelemetryHelper.SendSetProxyErrorTelemetry(device.SerialNumber, error);
                Log.Warn($"Failed to set NorraRia agent proxy on device {device}. Error {error}.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A gateway-timeout status maps to DeviceGatewayTimeoutError, and every other caught web
        /// or JSON failure maps to UnknownError, so callers can tell the timeout case apart.
        /// </summary>
        public async Task<ServiceResponse<DeploymentAgentInfo, DeviceAgentResponseError>> RegisterAgentAsync(Device device, string name, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));

            var errorMessage = $"Failed to onboard NorraRia Deployment agent on device {device}.";
            try
            {
                Request setRequest = deploymentAgentRequestBuilder.SetRegistrationRequest(device, name);
                TelemetryHelper.SendRegisterDeploymentAgentUsageTelemetry(device.SerialNumber);

                // Uses the post overload that takes the 30-second timeout rather than device
                // credentials; a malformed response body lands in the JsonException handler.
                DeploymentAgentInfo deploymentAgentInfo = JsonConvert.DeserializeObject<DeploymentAgentInfo>(await webTaskClient.PostStringAsync(setRequest.Uri, setRequest.Payload, ct, registerAgentPostTimeout));
                return ServiceResponse<DeploymentAgentInfo, DeviceAgentResponseError>.CreateSuccessful(deploymentAgentInfo);
            }
            catch (WebException error)
            {
                // Response is null when no HTTP response arrived, so the header and the status
                // both stay null and are logged as N/A.
                var xComsErrorType = error.Response?.Headers?.Get("x-coms-error-type");
                var httpStatusCode = (error.Response as HttpWebResponse)?.StatusCode;
                Log.Warn($"{errorMessage} HttpStatusCode {httpStatusCode?.ToString() ?? "N/A"}. " +
                    $"x-coms-error-type {xComsErrorType ?? "N/A"}. Error {error}.");
                TelemetryHelper.SendRegisterDeploymentAgentErrorTelemetry(device.SerialNumber, error, httpStatusCode, xComsErrorType);
                // Example: a 504 response returns here, while a 500 falls through to the
                // UnknownError return below.
                if (httpStatusCode == HttpStatusCode.GatewayTimeout)
                {
                    return ServiceResponse<DeploymentAgentInfo, DeviceAgentResponseError>.CreateFailed(DeviceAgentResponseError.DeviceGatewayTimeoutError);
                }
            }
            catch (JsonException error)
            {
                Log.Warn($"{errorMessage} Error {error}.");
                TelemetryHelper.SendRegisterDeploymentAgentErrorTelemetry(device.SerialNumber, error);
            }

            return ServiceResponse<DeploymentAgentInfo, DeviceAgentResponseError>.CreateFailed(DeviceAgentResponseError.UnknownError);
        }
    }
}
