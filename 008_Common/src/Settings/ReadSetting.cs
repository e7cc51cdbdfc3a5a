namespace Common.Settings
{
    /// <summary>
    /// Read setting
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReadSetting<T> : IReadSetting<T>, ISetting
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadSetting{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public ReadSetting(T defaultValue)
        {
            // Returned whenever the stored value is missing or corrupt.
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public T DefaultValue { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public T Value
        {
            get
            {
                // SetSettingsService must be called first; until then SettingsService is null and
                // reading throws.
                return SettingsService.ReadSetting(this, DefaultValue);
            }
        }

        /// <summary>
        /// Gets the settings service.
        /// </summary>
        /// <value>The settings service.</value>
        protected ISettingsService SettingsService { get; private set; }

        /// <summary>
        /// Writes the setting.
        /// </summary>
        public void WriteSetting()
        {
            // Writes the currently read value back, which stores the default when nothing was
            // stored yet.
            SettingsService.WriteSetting(this, Value);
        }

        /// <summary>
        /// Sets the settings service.
        /// </summary>
        /// <param name="settingsService">The settings service.</param>
        public void SetSettingsService(ISettingsService settingsService)
        {
            SettingsService = settingsService;
        }
    }
}
