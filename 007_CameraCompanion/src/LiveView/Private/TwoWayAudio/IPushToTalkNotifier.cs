/*
 * Push-to-talk state per serial number: NotifyPushToTalk reports an on/off change, and
 * PushToTalkActive streams those changes as notifications.
 */
using System;
using Common;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    /// <summary>
    /// Implemented by PushToTalkNotifier.
    /// </summary>
    internal interface IPushToTalkNotifier
    {
        IObservable<ToggleMicrophoneNotification> PushToTalkActive { get; }

        void NotifyPushToTalk(SerialNumber serialNumber, bool enable);
    }
}
