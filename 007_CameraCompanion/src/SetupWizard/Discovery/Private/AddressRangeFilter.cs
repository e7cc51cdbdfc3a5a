/*
 * Holds an optional regular expression, compiled once from the discovery options, and answers
 * whether an address passes it. An empty or missing filter string leaves no expression, so every
 * address passes.
 */
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.SetupWizard.Discovery.Private
{
    [SingleInstance]
    internal class AddressRangeFilter : IAddressRangeFilter
    {
        private readonly Regex? regexp;

        public AddressRangeFilter(IDiscoveryOptionsSettings options)
        {
            Parameter.RequiresNotNull(options);

            var discoveryFilter = options.Value.Filter;
            if (!string.IsNullOrEmpty(discoveryFilter))
            {
                regexp = new Regex(discoveryFilter, RegexOptions.Compiled);
            }
            else
            {
                regexp = null;
            }
        }

        public bool IsAllowed(string address)
        {
            // IsMatch finds the pattern anywhere in the address unless the pattern is anchored, as
            // in ^192\.168\..
            return regexp == null || regexp.IsMatch(address);
        }
    }
}
