namespace CameraCompanion.LiveView.FullScreen
{
    internal interface IMouseCursorHandler
    {
        void StartHideCursorTimer();

        void StopHideCursorTimer();

        void Suspend();

        void Unsuspend();

        void ShowMouseCursor();

        bool IsTimerActive();
    }
}
