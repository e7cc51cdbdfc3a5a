/*
 * Sends an installation error with details and a telemetry label. The wizard device, NVR device
 * and exception are optional and default to null.
 */
using System;
using CameraCompanion.Devices;
using CameraCompanion.SetupWizard;
using Common.Telemetry;

namespace CameraCompanion.Installation
{
    interface IInstallationErrorTelemetryHelper
    {
        void SendInstallationError(string errorDetails, TelemetryLabel telemetryLabel, WizardDevice wizardDevice = null, Device nvrDevice = null, Exception exception = null);
    }
}
