/*
 * Carries push-to-talk on and off events for a device. PushToTalkNotifier wraps each
 * NotifyPushToTalk call in a ToggleMicrophoneNotification and publishes it on PushToTalkActive. A
 * plain Subject keeps no history, so late subscribers miss earlier events.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;
using Common;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{

    internal class ToggleMicrophoneNotification
    {
        public ToggleMicrophoneNotification(SerialNumber serialNumber, bool enable )
        {
            MicrophoneEnabled = enable;
            SerialNumber = serialNumber;
        }

        public bool MicrophoneEnabled { get; }

        public SerialNumber SerialNumber { get; }
    }

    [SingleInstance]
    internal class PushToTalkNotifier : IPushToTalkNotifier
    {
        private readonly Subject<ToggleMicrophoneNotification> subject = new Subject<ToggleMicrophoneNotification>();

        public IObservable<ToggleMicrophoneNotification> PushToTalkActive => subject;

        /// <summary>
        /// OnNext delivers the event to current subscribers on the caller's thread before this
        /// method returns.
        /// </summary>
        public void NotifyPushToTalk(SerialNumber serialNumber, bool enable)
        {
            var msg = new ToggleMicrophoneNotification(serialNumber, enable);
            subject.OnNext(msg);
        }
    }
}
