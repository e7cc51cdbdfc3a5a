/*
 * Integer source between two bounds, used for the cloud bridge fallback port.
 */
namespace NorraRia.Common
{
    internal interface IRandomWrapper
    {
        int Next(int minValue, int maxValue);
    }
}
