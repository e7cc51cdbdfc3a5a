namespace Common.Settings
{
    /// <summary>
    /// Read and write setting
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReadWriteSetting<T> : ReadSetting<T>, IReadWriteSetting<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadWriteSetting{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public ReadWriteSetting(T defaultValue) 
            : base(defaultValue)
        {
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public new T Value
        {
            // Hides the base read-only Value; through a ReadSetting reference only the getter is
            // visible.
            get { return SettingsService.ReadSetting(this, DefaultValue); }
            // Every assignment goes straight to the settings service, so each set can save the
            // file.
            set { SettingsService.WriteSetting(this, value); }
        }
    }
}
