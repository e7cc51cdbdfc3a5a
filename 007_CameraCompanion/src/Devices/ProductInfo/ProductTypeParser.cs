/*
 * Classifies free-text product type descriptions into ProductType values by keyword, with Camera
 * as the fallback.
 */
namespace CameraCompanion.Devices.ProductInfo
{
    public static class ProductTypeParser
    {
        /// <summary>
        /// Matching is case-insensitive. Null or unmatched text gives Camera. The checks run in
        /// order and the first match wins, so "AUDIO RECORDER" becomes Speaker, not PritaRo.
        /// </summary>
        public static ProductType Parse(string value)
        {
            // Upper-casing with the invariant culture is what makes the keyword checks below
            // case-insensitive.
            var productType = value?.ToUpperInvariant();

            if (productType == null)
            {
                return ProductType.Camera;
            }

            // Runs first, so any text containing AUDIO, such as "network audio bridge", becomes
            // Speaker before the other checks run.
            if (productType.TreatAsSpeaker())
            {
                return ProductType.Speaker;
            }

            // Whole-string equality, not containment. "Network Video Intercom" matches after
            // upper-casing, but extra words would fall through to the later checks.
            if (productType.TreatAsDoorStation())
            {
                return ProductType.DoorStation;
            }

            if (productType.TreatAsRecorder())
            {
                return ProductType.PritaRo;
            }

            if (productType.TreatAsStrobeSiren())
            {
                return ProductType.StrobeSiren;
            }

            if (productType.TreatAsIoModule())
            {
                return ProductType.IoModule;
            }

            if (productType.TreatAsPeopleCounter())
            {
                return ProductType.PeopleCounter;
            }

            return ProductType.Camera;
        }

        private static bool TreatAsSpeaker(this string productType)
        {
            return productType.Contains("SPEAKER") || productType.Contains("AUDIO");
        }

        private static bool TreatAsDoorStation(this string productType)
        {
            return productType == "NETWORK VIDEO DOOR STATION" ||
                productType == "NETWORK VIDEO INTERCOM";
        }

        private static bool TreatAsRecorder(this string productType)
        {
            // Plain containment, so any remaining text with RECORDER in it becomes PritaRo.
            return productType.Contains("RECORDER");
        }

        private static bool TreatAsStrobeSiren(this string productType)
        {
            return productType.Contains("NETWORK STROBE SIREN");
        }

        private static bool TreatAsIoModule(this string productType)
        {
            return productType.Contains("NETWORK IO MODULE");
        }

        private static bool TreatAsPeopleCounter(this string productType)
        {
            return productType.Contains("3D PEOPLE COUNTER");
        }
    }
}
