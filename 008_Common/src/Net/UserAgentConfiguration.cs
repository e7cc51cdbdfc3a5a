/*
 * Builds the User-Agent string from the product version. For example, version "2.1/rc" becomes
 * "Demo Client/2.1-rc", which leaves the slash after the client name as the only slash.
 */
using System.Globalization;
using Telvonex.Web.Net;
using Common.Settings;

namespace Common.Net
{
    internal class UserAgentConfiguration : IWebUserAgentConfiguration
    {
        private readonly IProductVersion productVersion;


        public UserAgentConfiguration(IProductVersion productVersion)
        {
            this.productVersion = productVersion;
        }

        public string GetUserAgent()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Demo Client/{0}",
                this.productVersion.Value.Replace('/', '-'));
        }
    }
}
