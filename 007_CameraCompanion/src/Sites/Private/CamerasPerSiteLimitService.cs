/*
 * Answers camera-per-site limit questions from a setting: the limit counts as reached once the
 * camera number equals or exceeds the setting's current value, for example 10 with a limit of 10.
 */
namespace CameraCompanion.Sites.Private
{
    internal class CamerasPerSiteLimitService : ICamerasPerSiteLimitService
    {
        private readonly ICameraLimitSetting cameraLimitSetting;

        public CamerasPerSiteLimitService(ICameraLimitSetting cameraLimitSetting)
        {
            this.cameraLimitSetting = cameraLimitSetting;
        }

        public int DefaultCameraLimit => cameraLimitSetting.DefaultValue;

        public bool CameraLimitReached(int cameraNumber) => cameraNumber >= cameraLimitSetting.Value;
    }
}
