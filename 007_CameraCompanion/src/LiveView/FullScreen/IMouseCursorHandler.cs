/*
 * Controls when the cursor is hidden through a timer that can be started, stopped, suspended and
 * queried.
 */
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
