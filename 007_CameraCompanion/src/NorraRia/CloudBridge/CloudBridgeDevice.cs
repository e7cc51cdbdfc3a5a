/*
 * Holds a read-only snapshot of one device's cloud bridge connection: its identity, folder,
 * communication mode, port, hole-punch and P2P error text with their counters, the EnforcedTurn
 * flag and an optional protocol. The constructor sets every value and nothing changes afterwards.
 * ToString gives a one-line summary for logging.
 */
using System;
using NorraRia.CloudBridge.Configuration;
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.NorraRia.CloudBridge;

public class CloudBridgeDevice
{
    public CloudBridgeDevice(
        SerialNumber serialNumber,
        string id,
        string folderId,
        CommunicationModeStatus communicationMode,
        uint port,
        string holepunchError,
        int holepunchSuccessCounter,
        int holepunchErrorCounter,
        string p2PError,
        int p2PErrorsCounter,
        bool enforcedTurn,
        Protocol? protocol)
    {
        // Only the serial number and id are checked here; the folder id, error strings and
        // counters are stored as given, including null strings or negative counts.
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
        Parameter.RequiresNotNullOrWhiteSpace(id);

        SerialNumber = serialNumber;
        Id = id;
        FolderId = folderId;
        CommunicationMode = communicationMode;
        Port = port;
        HolepunchError = holepunchError;
        HolepunchSuccessCounter = holepunchSuccessCounter;
        HolepunchErrorCounter = holepunchErrorCounter;
        P2PError = p2PError;
        P2PErrorsCounter = p2PErrorsCounter;
        EnforcedTurn = enforcedTurn;
        Protocol = protocol;
    }

    public SerialNumber SerialNumber { get; }
    public string Id { get; }
    public string FolderId { get; }
    public CommunicationModeStatus CommunicationMode { get; }
    public uint Port { get; }
    public string HolepunchError { get; }
    public int HolepunchSuccessCounter { get; }
    public int HolepunchErrorCounter { get; }
    public string P2PError { get; }
    public int P2PErrorsCounter { get; }
    public bool EnforcedTurn { get; }
    public Protocol? Protocol { get; }

    public override string ToString()
    {
        // A protocol with no value is printed as "N/A". The folder id and both error strings are
        // left out, so they never appear in this summary.
        return "Serial: {0}, Device Id: {1}, CommunicationMode: {2}, Port: {3}, EnforcedTurn: {4}, Protocol: {5}, P2PErrorsCounter: {6}, HolepunchErrorCounter: {7}, HolepunchSuccessCounter: {8}".FormatInvariant(SerialNumber, Id, CommunicationMode.ToString(), Port, EnforcedTurn, Protocol.HasValue ? Protocol.ToString() : "N/A", P2PErrorsCounter, HolepunchErrorCounter, HolepunchSuccessCounter);
    }
}
