namespace CameraCompanion.LiveView.FullScreen
{
    internal interface IPowerModeService
    {
        void PreventSleepMode();

        void ResumeDefaultMode();
    }
}
