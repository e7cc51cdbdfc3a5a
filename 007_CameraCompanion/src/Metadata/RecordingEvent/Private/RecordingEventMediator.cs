/*
 * Relays continuous recording state changes through one Rx subject:
 * NotifyContinuousRecordingStateChanged checks the serial number and pushes a new event, and
 * current subscribers of ContinuousRecordingStateChanged receive it synchronously; subscribers
 * that join later miss earlier events.
 */
using Telvonex.Core.DependencyInjection;
using System;
using System.Reactive.Subjects;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.RecordingEvent.Private
{
    [SingleInstance]
    internal class RecordingEventMediator : IRecordingEventReciever, IRecordingEventNotifier
    {
        private readonly Subject<ContinuousRecordingEvent> subject = new();

        public IObservable<ContinuousRecordingEvent> ContinuousRecordingStateChanged => subject;

        public void NotifyContinuousRecordingStateChanged(global::Common.SerialNumber serialNumber, RecordingState recordingState)
        {
            RequiresNotNullOrWhiteSpace((string)serialNumber);
            subject.OnNext(new ContinuousRecordingEvent(serialNumber, recordingState));
        }
    }
}
