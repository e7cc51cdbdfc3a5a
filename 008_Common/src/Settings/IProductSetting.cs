using Telvonex.Core.DependencyInjection;

namespace Common.Settings
{
    /// <summary>
    /// Configs that is consistent across installation and can't be changed from UI.
    /// </summary>
    /// <typeparam name="T">Type of setting</typeparam>
    [SingleInstance]
    public interface IProductSetting<T>
    {
        /// <summary>
        /// Fixed value; only one instance exists for each type.
        /// </summary>
        T Value { get; }
    }
}
