/*
 * Collects parameter=value pairs in insertion order and joins them with "&", e.g.
 * fps=15&resolution=640x480. Values go in as given, without URL encoding, and unsigned numbers use
 * invariant formatting.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CameraCompanion.Media.Streaming.Private.Vapix
{
    internal class UrlQueryParts
    {
        private readonly List<string> parts = new List<string>();

        public void Add(string parameter, string value)
        {
            parts.Add($"{parameter}={value}");
        }

        public void Add(string parameter, uint value)
        {
            Add(parameter, value.ToString(CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return string.Join("&", parts);
        }
    }
}
