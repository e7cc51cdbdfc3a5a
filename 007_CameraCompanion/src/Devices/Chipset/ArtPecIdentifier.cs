/*
 * Decides whether a device's parameter set describes the chip named by Artpec6Identifier. It needs
 * both a parsed ArmV7Hf architecture and that marker inside the SoC parameter.
 */
namespace CameraCompanion.Devices.Chipset
{
    using System.Collections.Specialized;

    using Telvonex.Vapix.Parameters.Properties;

    /// <summary>
    /// ARTPEC identifier.
    /// </summary>
    internal static class ArtPecIdentifier
    {
        private const string Artpec6Identifier = "ARTPEC-6";

        /// <summary>
        /// Is ARTPEC-6 device?
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        /// <returns>True for ARTPEC-6 devices.</returns>
        public static bool IsArtPec6(NameValueCollection parameters)
        {
            Architecture architecture =
                ArchitectureParser.Parse(parameters[System.Architecture]);

            string soc = parameters[System.Soc];

            // A missing SoC value makes the ?. chain null, and ?? turns that into false;
            // upper-casing lets a lower-case value still match the upper-case marker.
            return architecture == Architecture.ArmV7Hf
                   && (soc?.ToUpperInvariant().Contains(Artpec6Identifier) ?? false);
        }
    }
}
