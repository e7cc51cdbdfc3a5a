namespace Common.Settings
{
    /// <summary>
    /// Hardcoded product setting
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ProductSetting<T> : IProductSetting<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductSetting{T}" /> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public ProductSetting(T defaultValue)
        {
            // The value is fixed at construction and never read from a settings file.
            Value = defaultValue;
        }

        /// <summary>
        /// Gets the value of setting.
        /// </summary>
        /// <value>The value of setting.</value>
        public T Value { get; private set; }
    }
}
