/*
 * Defines generic user-site settings in read-only and read-write forms, both exposed as
 * IUserSiteSetting. Also defines the application setting that holds the current settings group,
 * starting from a new default instance.
 */
namespace CameraCompanion.Settings
{
    using global::Common.Settings;

    public class UserReadOnlySetting<T> : ReadSetting<T>, IUserSiteSetting<T>
    {
        public UserReadOnlySetting(T value) : base(value)
        { }
    }

    public class UserSiteSetting<T> : ReadWriteSetting<T>, IUserSiteSetting<T>
    {

        public UserSiteSetting(T defaultValue) : base(defaultValue)
        {
        }
    }

    internal class CurrentSite : ApplicationSetting<SettingsGroupSerializable>, ICurrentSettingsGroupSetting
    {
        public CurrentSite() : base(new SettingsGroupSerializable())
        {

        }
    }
}
