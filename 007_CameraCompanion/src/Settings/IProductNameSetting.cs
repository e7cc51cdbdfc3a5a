namespace Common.Settings
{
    /// <summary>
    /// The product's name.
    /// </summary>
    internal interface IProductNameSetting : IProductSetting<string>
    {
    }
}
