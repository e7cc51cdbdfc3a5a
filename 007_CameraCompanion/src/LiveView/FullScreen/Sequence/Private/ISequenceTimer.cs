/*
 * A timer that only offers start and stop.
 */
namespace CameraCompanion.LiveView.FullScreen.Sequence.Private
{
    internal interface ISequenceTimer
    {
        void Start();

        void Stop();
    }
}
