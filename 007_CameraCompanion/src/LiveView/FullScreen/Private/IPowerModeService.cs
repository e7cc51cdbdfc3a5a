/*
 * Switches between keeping the machine out of sleep mode and the default power behaviour.
 */
namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal interface IPowerModeService
    {
        void PreventSleepMode();

        void ResumeDefaultMode();
    }
}
