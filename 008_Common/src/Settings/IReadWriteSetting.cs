/*
 * Extends a readable setting with a settable Value that hides the inherited read-only one.
 */
namespace Common.Settings 
{
    public interface IReadWriteSetting<T> : IReadSetting<T>
    {
        new T Value { get; set; }
    }
}
