/*
 * Starts and stops the incoming call sound, and each call names its requester.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface ISoundService
    {
        void PlayIncomingCallSound(object soundRequester);

        void StopCallSound(object soundRequester);
    }
}
