using System.Text.RegularExpressions;

namespace NorraRia
{
    /// <summary>
    /// This class represents a General ARN, built from a resource type and the org and site ID.
    /// </summary>
    public class Arn
    {
        public Arn(string resourceType, string organizationId, string siteId)
        {
            ResourceType = resourceType;
            OrganizationId = organizationId;
            SiteId = siteId;
        }

        public string ResourceType { get; }

        public string OrganizationId { get; }

        public string SiteId { get; }

        /// <summary>
        /// Throws NullReferenceException when arn is null instead of yielding a null string.
        /// </summary>
        public static implicit operator string(Arn arn)
        {
            return arn.ToString();
        }

        /// <remarks>
        /// Attempt to parse a string into a companion arn instance.
        /// </remarks>
        /// <param name="companionArnString">Companion arn as string.</param>
        /// <param name="arn">Parsed companion arn.</param>
        /// <returns>True if string was parsable.</returns>
        public static bool TryParse(string companionArnString, out Arn arn)
        {
            // The pattern is greedy, so "arn:a:b:c/d/e" yields type "a:b", org "c" and site "d/e";
            // any ':' or '/' inside a part shifts the split.
            var pattern = new Regex(@"^arn:(.+):(.+)/(.+)$");

            // A null input throws here rather than returning false.
            var match = pattern.Match(companionArnString);

            if (!match.Success)
            {
                arn = null;
                return false;
            }

            arn = new Arn(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value);
            return true;
        }

        /// <returns>String representation of the ARN.</returns>
        public override string ToString()
        {
            // Round-trips with TryParse only when no part contains ':' or '/'.
            return $"arn:{ResourceType}:{OrganizationId}/{SiteId}";
        }
    }
}
