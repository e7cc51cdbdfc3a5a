// Stand-in for the maker's Vapix library (Telvonex.Vapix.Common.Net): the headers the clients add to each request to a device.
using System.Collections.Generic;

namespace Telvonex.Vapix.Common.Net
{
    public interface IHeaderProvider
    {
        IReadOnlyDictionary<string, string> GetHeaders(string deviceAddress);
    }
}
