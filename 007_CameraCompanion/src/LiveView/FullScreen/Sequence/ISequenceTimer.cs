namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    internal interface ISequenceTimer
    {
        void Start();

        void Stop();
    }
}
