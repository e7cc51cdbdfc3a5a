/*
 * A timer that can be started and stopped and exposes its current text.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface ICallTimer
    {
        string Text { get; }

        void Start();

        void Stop();
    }
}
