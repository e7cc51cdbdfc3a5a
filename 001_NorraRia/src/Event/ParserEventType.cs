/*
 * Parser category, default or device information, with Default as zero.
 */
namespace NorraRia.Event
{
    public enum ParserEventType
    {
        Default = 0,
        DeviceInfo = 1
    }
}
