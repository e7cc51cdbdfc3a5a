namespace CameraCompanion.LiveView.DoorStation
{
    internal interface ICallTimer
    {
        string Text { get; }

        void Start();

        void Stop();
    }
}
