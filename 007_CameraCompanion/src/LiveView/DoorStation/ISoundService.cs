using System;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface ISoundService : IDisposable
    {
        void PlayIncomingCallSound(object soundRequester);

        void StopCallSound(object soundRequester);
    }
}
