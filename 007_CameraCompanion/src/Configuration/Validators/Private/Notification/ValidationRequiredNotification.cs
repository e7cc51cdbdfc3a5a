/*
 * Immutable record of one validation request, checked for a non-blank serial number on
 * construction and printed in logs through ToString.
 */
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Validators.Private.Notification;

internal class ValidationRequiredNotification
{
    public ValidationRequiredNotification(CameraId? cameraId, SerialNumber serialNumber, bool validateDevice)
    {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

        CameraId = cameraId;
        SerialNumber = serialNumber;
        ValidateDevice = validateDevice;
    }

    /// <summary>
    /// May be null, because Publish accepts a request without a camera id.
    /// </summary>
    public CameraId? CameraId { get; }

    public SerialNumber SerialNumber { get; }

    public bool ValidateDevice { get; }

    public override string ToString()
    {
        // Invariant formatting keeps log text independent of the current culture.
        return FormattableString.Invariant($"CameraId: {CameraId}, SerialNumber: {SerialNumber}, ValidateDevice: {ValidateDevice}");
    }
}
