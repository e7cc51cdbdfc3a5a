/*
 * Receives call states from the event processor and fans them out to CallStateChanged observers.
 * For an incoming call it first opens the door station window for that device, unless the
 * ignore-calls setting is on. Every published state, including an incoming call whose window was
 * suppressed, is then pushed to subscribers.
 */
using System;
using CameraCompanion.LiveView.DoorStation;
using Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using System.Reactive.Subjects;

namespace CameraCompanion.Metadata.CallStateNotification.Private
{
    [SingleInstance]
    internal class CallStateMediator : ICallStatePublisher, ICallStateChangedNotifier, IDisposable
    {
        private readonly IDoorStationWindowService doorStationWindowService;
        private readonly IIgnoreDoorStationCallsSetting ignoreCallsSetting;
        /// <summary>
        /// Plain Rx subject: observers get only states published after they subscribe, with no
        /// replay of earlier ones.
        /// </summary>
        private readonly Subject<CallStateChangedNotification> callStateChangedSubject = new Subject<CallStateChangedNotification>();

        public CallStateMediator(IDoorStationWindowService doorStationWindowService, IIgnoreDoorStationCallsSetting ignoreCallsSetting)
        {
            this.doorStationWindowService = doorStationWindowService;
            this.ignoreCallsSetting = ignoreCallsSetting;
        }

        public IObservable<CallStateChangedNotification> CallStateChanged => callStateChangedSubject;

        public void Publish(SerialNumber serialNumber, CallState callState)
        {
            if (callState == CallState.IncomingCall)
            {
                if (ignoreCallsSetting.Value)
                {
                    Log.Debug("The door station calls are ignored. The call window is not shown.");
                }
                else
                {
                    doorStationWindowService.ShowDoorStationWindow(serialNumber);
                }
            }
            
            // Sent after the window decision and for all states, so observers see IncomingCall
            // even when the window was not shown.
            callStateChangedSubject.OnNext(new CallStateChangedNotification(serialNumber, callState));
        }

        public void Dispose()
        {
            callStateChangedSubject.Dispose();
        }
    }
}
