/*
 * A read-only application setting whose value the constructor fixes at 16 cameras.
 */
namespace CameraCompanion.Settings
{
    using CameraCompanion.Sites;
    using global::Common.Settings;

    internal class CameraLimit : ApplicationReadOnlySetting<int>, ICameraLimitSetting
    {
        public CameraLimit() : base(16)
        { }
    }
}
