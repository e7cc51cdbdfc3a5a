using System;
using System.Collections.Specialized;

namespace NorraRia.Internal
{
    /// <summary>
    /// Builds request addresses: a path under a service's base address, or an address with an
    /// encoded query.
    /// </summary>
    public interface IUriHelper
    {
        Uri BuildEncodedUrl(ConnectService service, string path, NameValueCollection query = null);

        Uri BuildEncodedUrl(string address, NameValueCollection query);
    }
}
