namespace Common.Settings
{
    /// <summary>
    /// Read and write user setting
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UserSetting<T> : ReadWriteSetting<T>, IUserSetting<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSetting{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public UserSetting(T defaultValue) 
            : base(defaultValue)
        { }
    }
}
