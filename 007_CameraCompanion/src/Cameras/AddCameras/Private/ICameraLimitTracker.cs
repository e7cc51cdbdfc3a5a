/*
 * Tracks a camera count: SetCounter gives the start value, and each increment or decrement reports
 * a bool.
 */
namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Implemented by CameraLimitTracker.
    /// </summary>
    internal interface ICameraLimitTracker
    {
        bool IncrementCounter();

        bool DecreaseCounter();

        void SetCounter(int startValue);
    }
}
