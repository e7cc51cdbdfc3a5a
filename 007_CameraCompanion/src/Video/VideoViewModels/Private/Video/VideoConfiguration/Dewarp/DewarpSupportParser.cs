/*
 * Turns a camera parameter response into a DewarpSupport. RequestParameters names the two
 * parameters to fetch. ParseValue reads each one and counts it as set only when its value is
 * exactly the lowercase "yes".
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.Dewarp
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.Specialized;
    using CameraCompanion.Configuration.Caching;
    using Telvonex.Vapix;
    using Parameters = Telvonex.Vapix.Parameters;

    /// <summary>
    /// Parser for the dewarp connection parameter. Use dewarp parameter when this value is yes.
    /// </summary>
    internal sealed class DewarpSupportParser : IDeviceParameterParser<DewarpSupport>
    {
        internal const string YesParameter = "yes";

        /// <summary>
        /// A static immutable array, so the shared list handed out through RequestParameters cannot
        /// be changed by callers.
        /// </summary>
        private static readonly IImmutableList<string> RequestParametersInternal = new[]
        {
            Parameters.Properties.LensParams.LensParams,
            Parameters.Properties.Image.Dewarp,
        }.ToImmutableArray();

        public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

        public DewarpSupport ParseValue(NameValueCollection parameterResponse)
        {
            // A missing key gives null from NameValueCollection, and the comparison is
            // case-sensitive, so an absent value or one such as "Yes" gives false.
            var hasDewarp = parameterResponse[Parameters.Properties.Image.Dewarp] == YesParameter;
            var hasLensParams = parameterResponse[Parameters.Properties.LensParams.LensParams] == YesParameter;

            return new DewarpSupport(hasDewarp, hasLensParams);
        }
    }
}
