/*
 * Outcome of an address availability check: available, unavailable or unknown.
 */
namespace Common.NetUtilities.AddressAvailability
{
    public enum AvailabilityResult
    {
        Available,
        Unavailable,
        Unknown
    }
}
