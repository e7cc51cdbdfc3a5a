// Stand-in for CefSharp's cookie types: an in-memory cookie store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CefSharp
{
    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
    }

    public interface ICookieManager
    {
        /// <summary>
        /// Deletes the cookies matching url and name (null matches all) and returns how many went.
        /// </summary>
        Task<int> DeleteCookiesAsync(string url = null, string name = null);
    }

    internal class CookieManager : ICookieManager
    {
        private readonly List<Cookie> cookies = new List<Cookie>();

        public Task<int> DeleteCookiesAsync(string url = null, string name = null)
        {
            lock (cookies)
            {
                string host = url == null ? null : new Uri(url).Host;
                int removed = cookies.RemoveAll(c => (host == null || string.Equals(c.Domain, host, StringComparison.OrdinalIgnoreCase))
                                                    && (name == null || c.Name == name));
                return Task.FromResult(removed);
            }
        }
    }
}
