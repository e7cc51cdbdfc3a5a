namespace Common.Settings
{
    /// <summary>
    /// Read and write application setting
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ApplicationSetting<T> : ReadWriteSetting<T>, IApplicationSetting<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSetting{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public ApplicationSetting(T defaultValue) 
            : base(defaultValue)
        { }
    }
}
