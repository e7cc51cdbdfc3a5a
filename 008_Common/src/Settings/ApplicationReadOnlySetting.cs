namespace Common.Settings
{
    /// <summary>
    /// Read only application setting
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ApplicationReadOnlySetting<T> : ReadSetting<T>, IApplicationSetting<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationReadOnlySetting{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public ApplicationReadOnlySetting(T defaultValue) 
            : base(defaultValue)
        { }
    }
}
