/*
 * A readable setting that exposes both its current value and its default value.
 */
namespace Common.Settings
{
    public interface IReadSetting<T> : ISetting
    {
        T DefaultValue { get; }

        T Value { get; }
    }
}
