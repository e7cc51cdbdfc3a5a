/*
 * Puts System.Random behind an interface. Next returns a value from minValue up to, but excluding,
 * maxValue.
 */
namespace NorraRia.Common.Private
{
    internal class RandomWrapper : IRandomWrapper
    {
        private readonly System.Random random = new System.Random();

        public int Next(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }
    }
}
