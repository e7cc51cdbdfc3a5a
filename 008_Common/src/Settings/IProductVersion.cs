namespace Common.Settings
{
    /// <summary>
    /// Product version of the running application.
    /// </summary>
    public interface IProductVersion : IProductSetting<string>
    {
    }
}
