/*
 * Turns the free-form architecture text a device reports into an Architecture value. It runs
 * case-insensitive substring tests in a fixed order, and the first match wins. Anything unmatched,
 * null or empty gives Unknown.
 */
namespace CameraCompanion.Devices.Chipset
{
    using System;

    using Common;

    /// <summary>
    /// Parses device architecture from VAPIX.
    /// </summary>
    internal class ArchitectureParser
    {
        /// <summary>
        /// Parse architecture.
        /// </summary>
        /// <param name="architecture">Architecture string from VAPIX.</param>
        /// <returns>Architecture.</returns>
        public static Architecture Parse(string architecture)
        {
            if (string.IsNullOrEmpty(architecture))
            {
                return Architecture.Unknown;
            }

            // Matching is by substring, so extra text around the token still matches; for example
            // "ARMv5TEJL" in any letter case returns ArmV5Tejl.
            if (architecture.Contains("armv5tejl", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.ArmV5Tejl;
            }

            if (architecture.Contains("armv6", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.ArmV6;
            }

            // This test must stay before the plain armv7 test: "armv7hf" contains "armv7", so
            // swapping them would report ArmV7 for armv7hf devices.
            if (architecture.Contains("armv7hf", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.ArmV7Hf;
            }

            if (architecture.Contains("armv7", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.ArmV7;
            }

            if (architecture.Contains("mips", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.Mips;
            }

            if (architecture.Contains("cris", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.Cris;
            }

            if (architecture.Contains("aarch64", StringComparison.OrdinalIgnoreCase))
            {
                return Architecture.AArch64;
            }

            return Architecture.Unknown;
        }
    }
}
