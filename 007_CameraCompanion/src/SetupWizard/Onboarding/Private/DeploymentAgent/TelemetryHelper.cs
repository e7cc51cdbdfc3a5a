/*
 * Builds and emits telemetry events for deployment agent operations. Each method creates a
 * TrackData, adds the serial number through AnonymizeAndAddSerialNumber, except for one
 * install-error overload that records only a message, and hands the data to Track.Event under the
 * Usage or Error category with that operation's label. Usage events mark an attempt. Error events
 * carry either the exception's ToString text or a message supplied by the caller, plus fields
 * specific to the operation. The helpers hold no state, so callers choose the pair that matches
 * their operation and, as the client does, send the usage event before trying the operation.
 */
using System;
using System.Net;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Telemetry;
using Common;
using Common.Telemetry;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    internal static class TelemetryHelper
    {
        internal static void SendSetProxyUsageTelemetry(SerialNumber serialNumber)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber);

            // Usage events carry only the anonymized serial number and mark that the attempt
            // began.
            Track.Event(TelemetryCategory.Usage, TelemetryLabel.SetAgentProxy, data);
        }

        internal static void SendSetProxyErrorTelemetry(SerialNumber serialNumber, Exception exception)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .AddExceptionMessage(exception.ToString());

            Track.Event(TelemetryCategory.Error, TelemetryLabel.SetAgentProxy, data);
        }

        internal static void SendGetProxyUsageTelemetry(SerialNumber serialNumber)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber);

            // The proxy read shares the same shape as the proxy write, differing only by its
            // GetAgentProxy label.
            Track.Event(TelemetryCategory.Usage, TelemetryLabel.GetAgentProxy, data);
        }

        internal static void SendGetProxyErrorTelemetry(SerialNumber serialNumber, Exception exception)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .AddExceptionMessage(exception.ToString());

            Track.Event(TelemetryCategory.Error, TelemetryLabel.GetAgentProxy, data);
        }

        internal static void SendRegisterDeploymentAgentUsageTelemetry(SerialNumber serialNumber)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber);

            Track.Event(TelemetryCategory.Usage, TelemetryLabel.RegisterDeploymentAgent, data);
        }

        /// <summary>
        /// The defaults let the JSON failure path leave out the status and the header; those values
        /// then reach Add as null.
        /// </summary>
        internal static void SendRegisterDeploymentAgentErrorTelemetry(SerialNumber serialNumber, Exception exception,
            HttpStatusCode? httpStatusCode = null, string xComsErrorType = null)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .AddExceptionMessage(exception.ToString())
                .Add("x-coms-error-type", xComsErrorType)
                .Add("HttpStatusCode", (int?)httpStatusCode);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.RegisterDeploymentAgent, data);
        }

        internal static void SendInstallDeploymentAgentUsageTelemetry(SerialNumber serialNumber, ProductType productType)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add("ProductType", productType.ToString());

            Track.Event(TelemetryCategory.Usage, TelemetryLabel.InstallDeploymentAgent, data);
        }

        /// <summary>
        /// The only helper here that takes no serial number, for callers that have just an error
        /// message.
        /// </summary>
        internal static void SendInstallDeploymentAgentErrorTelemetry(string errorMessage)
        {
            TrackData data = TrackData
                .Create()
                .AddErrorMessage(errorMessage);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.InstallDeploymentAgent, data);
        }

        /// <summary>
        /// Same event and label as the overload above, with the anonymized serial number added.
        /// </summary>
        internal static void SendInstallDeploymentAgentErrorTelemetry(SerialNumber serialNumber, string errorMessage)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .AddErrorMessage(errorMessage);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.InstallDeploymentAgent, data);
        }

        internal static void SendUninstallDeploymentAgentUsageTelemetry(SerialNumber serialNumber)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber);

            Track.Event(TelemetryCategory.Usage, TelemetryLabel.UninstallDeploymentAgent, data);
        }

        internal static void SendUninstallDeploymentAgentErrorTelemetry(SerialNumber serialNumber, string errorMessage, AcapStatus acapStatus)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add("AcapStatus", acapStatus.ToString())
                .AddErrorMessage(errorMessage);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.UninstallDeploymentAgent, data);
        }

        internal static void SendStartDeploymentAgentUsageTelemetry(SerialNumber serialNumber)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber);

            Track.Event(TelemetryCategory.Usage, TelemetryLabel.StartDeploymentAgent, data);
        }

        /// <summary>
        /// Start failures report a caller-supplied message rather than an exception.
        /// </summary>
        internal static void SendStartDeploymentAgentErrorTelemetry(SerialNumber serialNumber, string errorMessage)
        {
            TrackData data = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .AddErrorMessage(errorMessage);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.StartDeploymentAgent, data);
        }
    }
}
