/*
 * Counts how many cameras are selected and keeps that count from passing the configured camera
 * limit. One shared instance is used, and every read and write of the count happens under one
 * lock, so two concurrent selections can't both take the last free slot.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Sites;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    [SingleInstance]
    internal sealed class CameraLimitTracker : ICameraLimitTracker
    {
        private readonly ICameraLimitSetting cameraLimitSetting;
        private readonly object counterLock = new object();
        private int selectedCamerasCount;

        public CameraLimitTracker(ICameraLimitSetting cameraLimitSetting)
        {
            this.cameraLimitSetting = cameraLimitSetting;
        }

        /// <summary>
        /// Refuses without changing the count once the limit is reached. With a limit of 4 and a
        /// count of 4, a fifth selection returns false. The limit is read on every call.
        /// </summary>
        public bool IncrementCounter()
        {
            lock (counterLock)
            {
                if (selectedCamerasCount < cameraLimitSetting.Value)
                {
                    selectedCamerasCount++;
                    Log.Debug($"Selected camera, new count: {selectedCamerasCount}");
                    return true;
                }

                return false;
            }
        }

        public bool DecreaseCounter()
        {
            lock (counterLock)
            {
                // The count never goes below zero; a decrease at zero returns false.
                if (selectedCamerasCount > 0)
                {
                    selectedCamerasCount--;
                    Log.Debug($"Unselected camera, new count: {selectedCamerasCount}");
                    return true;
                }

                return false;
            }
        }

        public void SetCounter(int startValue)
        {
            lock (counterLock)
            {
                Log.Debug($"Selected cameras set to: {startValue}");
                // The value is stored as given, with no check against zero or the limit.
                selectedCamerasCount = startValue;
            }
        }
    }
}
