/*
 * Asynchronously checks an address string and answers with an AvailabilityResult.
 */
using System.Threading.Tasks;

namespace Common.NetUtilities.AddressAvailability
{
    public interface IAddressAvailabilityService
    {
        Task<AvailabilityResult> IsAddressAvailableAsync(string address);
    }
}
