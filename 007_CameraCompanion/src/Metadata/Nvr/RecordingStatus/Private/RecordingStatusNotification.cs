/*
 * An immutable record of one recording status report: device serial, rule or recording-group name,
 * and status. The serial must be non-blank, but the name only needs to be non-null, so an empty
 * name is accepted. ToString produces an invariant-culture line, which the mediator's debug log
 * uses.
 */
using System;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.Metadata.Nvr.RecordingStatus.Private
{
    internal class RecordingStatusNotification
    {
        public SerialNumber SerialNumber { get; }
        public string NiceName { get; }
        public StorageRecordingStatus Status { get; }

        public RecordingStatusNotification(SerialNumber serialNumber, string niceName, StorageRecordingStatus status)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));
            Parameter.RequiresNotNull(niceName, nameof(niceName));
            
            SerialNumber = serialNumber;
            NiceName = niceName;
            Status = status;
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{nameof(SerialNumber)}: {SerialNumber}, {nameof(NiceName)}: {NiceName}, {nameof(Status)}: {Status}");
        }
    }
}
