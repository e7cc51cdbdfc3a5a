using System;
using CameraCompanion.LiveView.Private.TwoWayAudio;
using Common;

namespace CameraCompanion.LiveView
{
    internal interface IPushToTalkNotifier
    {
        IObservable<ToggleMicrophoneNotification> PushToTalkActive { get; }

        void NotifyPushToTalk(SerialNumber serialNumber, bool enable);
    }
}
