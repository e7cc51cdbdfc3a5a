/*
 * Checks that every character of a string lies in 0x20–0x7F or 0xA0–0xFF, both ends inclusive.
 * Control characters below 0x20, the range 0x80–0x9F and anything above 0xFF fail. An empty string
 * passes, because All is true when there are no elements.
 */
using System.Linq;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal static class Latin1Verifier
    {
        private const int LowerLatin1CharValue = 0x0020; //Represents space character (SP)
        private const int UpperLatin1CharValue = 0x007f; //Represents del character (DEL)
        private const int LowerLatin1SupplementCharValue = 0x00a0;
        private const int UpperLatin1SupplementCharValue = 0x00ff;

        public static bool IsLatin1Compatible(string value)
        {
            return value.All((character) => IsCharacterLatin1(character));
        }

        /// <summary>
        /// Example: 'é' (0xE9) falls in the supplement range and passes, while '€' (0x20AC) is
        /// above 0xFF and fails.
        /// </summary>
        public static bool IsCharacterLatin1(char character)
        {
            return IsEqualOrBetweenLimits(character, LowerLatin1CharValue, UpperLatin1CharValue) ||
                IsEqualOrBetweenLimits(character, LowerLatin1SupplementCharValue, UpperLatin1SupplementCharValue);
        }

        private static bool IsEqualOrBetweenLimits(int number, int lowerLimit, int upperLimit)
        {
            return number >= lowerLimit && number <= upperLimit;
        }
    }
}
