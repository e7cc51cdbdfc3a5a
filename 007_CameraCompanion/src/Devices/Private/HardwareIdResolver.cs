using System;
using System.Collections.Generic;
using Telvonex.Vapix;

namespace CameraCompanion.Devices.Private
{
    internal static class HardwareIdResolver
    {
        /// <summary>
        /// Fallback ids for models whose discovery data leaves out the hardware id. Keys must match
        /// the model name exactly, with ordinal and case-sensitive comparison.
        /// </summary>
        private static readonly Dictionary<string, string> KnownModelsWithMissingHardwareId =
            new Dictionary<string, string>
            {
                {"TELVONEX Companion Eye L", "803" },
                { "TELVONEX M3004", "1A0" },
                { "TELVONEX M3005", "1A7" }
            };

        /// <summary>
        /// Get HardwareId from discovery or KnownModelsWithMissingHardwareId if required
        /// </summary>
        /// <param name="modelName">Brand.ProdShortName from discovery</param>
        /// <param name="hardwareId">hardwareId from discovery</param>
        /// <returns>Numerical id of HW type</returns>
        /// <exception cref="VapixProtocolException">If modelName is not set or not existing in KnownModelsWithMissingHardwareId</exception>
        public static string GetHardwareId(string modelName, string hardwareId)
        {
            // A hardware id from discovery always takes precedence over the table.
            if(!string.IsNullOrWhiteSpace(hardwareId))
            {
                return hardwareId;
            }

            if(string.IsNullOrWhiteSpace(modelName))
            {
                throw new VapixProtocolException("ModelName (Brand.ProdShortName) parameter is null or empty");
            }

            // The out parameter is reused here; it is overwritten only on a hit, and a miss throws
            // below.
            if(KnownModelsWithMissingHardwareId.TryGetValue(modelName, out hardwareId))
            {
                return hardwareId;
            }

            throw new VapixProtocolException(FormattableString.Invariant($"Missing hardware id for device with model name: {modelName}"));
        }
    }
}
