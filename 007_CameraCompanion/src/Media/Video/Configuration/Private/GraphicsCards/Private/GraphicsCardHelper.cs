/*
 * Parses raw WMI video controller values, turning a status text into an enabled flag and a PNP
 * device id into a numeric adapter id. Zero is returned for every id that cannot be parsed, and
 * later filtering treats zero as no adapter.
 */
using System;
using System.Globalization;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards.Private
{
    internal static class GraphicsCardHelper
    {
        private const char UnderscoreDelimiter = '_';
        private const char AmpersandDelimiter = '&';
        private const string EnabledState = "OK";

        public static bool IsAdapterEnabled(object status)
        {
            Info("Getting adapter enabled state");

            if (status == null)
            {
                return false;
            }

            // Only a status of "OK", compared without regard to case, counts as enabled.
            return status.ToString().ToUpperInvariant() == EnabledState;
        }

        public static uint ExtractAdapterId(string graphicsCardPnpId)
        {
            Info("Extracting adapter id from PNP device id: {0}", graphicsCardPnpId);

            if (graphicsCardPnpId == null)
            {
                return 0;
            }
            
            const int lastPart = 1;
            string[] splitted = graphicsCardPnpId.Split(AmpersandDelimiter);
            
            if (splitted.Length < 2)
            {
                Error("Failed to parse PNP device id after split with '{0}'", AmpersandDelimiter);
                return 0;
            }

            // Takes the second '&' segment and then its second '_' part as hex. For example,
            // "PCI\VEN_ABCD&DEV_1234&SUBSYS_0" gives "DEV_1234", then "1234", so 0x1234 (4660).
            // Segments past the second are ignored.
            splitted = splitted[lastPart].Split(UnderscoreDelimiter);

            if (splitted.Length < 2)
            {
                Error("Failed to parse PNP device id after split with '{0}'", UnderscoreDelimiter);
                return 0;
            }

            if (!uint.TryParse(splitted[lastPart], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint id))
            {
                return 0;
            }

            return id;
        }
    }
}
