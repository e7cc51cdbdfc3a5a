/*
 * Pairs a device's communication mode and optional protocol with the moment this status object was
 * created.
 */
using System;
using NorraRia.CloudBridge.Configuration;
using Common;

namespace CameraCompanion.NorraRia.CloudBridge;

public class CloudBridgeDeviceStatus
{
    public CloudBridgeDeviceStatus(SerialNumber serialNumber, CommunicationModeStatus communicationMode, Protocol? protocol)
    {
        SerialNumber = serialNumber;
        CommunicationMode = communicationMode;
        Protocol = protocol;

        // DateTime.Now is local time, not UTC, so comparing timestamps across time zones or clock
        // changes needs care.
        Timestamp = DateTime.Now;
    }

    public SerialNumber SerialNumber { get; }
    public CommunicationModeStatus CommunicationMode { get; }
    public DateTime Timestamp { get; }
    public Protocol? Protocol { get; }
}
