/*
 * Lists twenty certificate thumbprints and exposes them as one immutable array for lookups
 * elsewhere. Each thumbprint is a forty-character lowercase hexadecimal string.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Common.Net.Private
{
    internal static class CrossCertificates
    {
        /// <summary>
        /// Each constant appears exactly once in CrossCertificatesList below. A new thumbprint must
        /// be added both here and to that list, or it will not take part in any lookup.
        /// </summary>
        private const string AmazonRootCrossCert4OrigThumbprint = "cba1ebc4a06aea2c1cf81a5c36334271a9c61783";
        private const string AmazonServerCrossCert3Thumbprint = "4654d16bfb1f5516010bb1e3a25445fd06d79f6d";
        private const string AmazonServerCrossCert2OrigThumbprint = "d3ea5e04ad2dd92191cfbacd5efa1d3b6b605719";
        private const string StarfieldRootCrossCertG2Thumbprint = "9e99a48a9960b14926bb7f3b02e22da2b0ab7280";
        private const string StarfieldRootCrossCertG2V2Thumbprint = "0ed4389da291346f6c47f0e3c9a6fa7965a32322";
        private const string AmazonRootCrossCert1OriginThumbprint = "bee49a10fda4abdd9c8b477d2d3df836eb7bd707";
        private const string AmazonRootServerCrossCert1Thumbprint = "10188c710fc32d05e0758a2f5b70f8ffa8f0f777";
        private const string AmazonRootCrossCert3Thumbprint = "2d95b685579e358cd8d7b3a50186a5b08d8de0e4";
        private const string AmazonServerCrossCert3AThumbprint = "edd45bd966a9ec11667fa4576da5fa6bc9d92d13";
        private const string AmazonRootCrossCert2OriginThumbprint = "79b4701fdac314f4f613de82ae08bd4f7fd57e77";
        private const string AmazonRootCrossCert4Thumbprint = "51f56dde866fe3c6edc4828e83fffd93eb230aef";
        private const string AmazonServerCrossCert2Thumbprint = "1cec96ae3d32914253df975f82aae83c9e8aa34d";
        private const string AmazonServerCrossCert4AThumbprint = "f0e7a272b0b81ddc46e1bdb7ca01a60858d2ec85";
        private const string AmazonServerCrossCert1OrigThumbprint = "472b79697917b47aa321116ecb62137146ee3e6b";
        private const string AmazonRootCrossCert1Thumbprint = "06b25927c42a721631c1efd9431e648fa62e1e39";
        private const string AmazonRootCrossCert2Thumbprint = "ef5f2f209ef0cf4f72dbc37bc72d0f64607ae806";
        private const string AmazonRootCrossCert3OrigThumbprint = "ed1ee65e042052a8313779cd45cb49b6bb00b8e1";
        private const string AmazonServerCrossCert4AOrigThumbprint = "b5d0ed57a0e5a383349d8eb4db7ada632c450b1a";
        private const string AmazonServerCrossCert0AThumbprint = "fe196207e836b7167289cdb1f912b507c59c3fc1";
        private const string AmazonServerCrossCert0OrigAThumbprint = "b2ee70e4465d70f94b12b7ced6fc05ff5696d962";

        /// <summary>
        /// Built once during type initialization. Callers cannot change an ImmutableArray. Its
        /// order follows the argument order, which makes no difference to membership checks. The
        /// entries are lowercase with no spaces, so comparing them with a thumbprint written in
        /// another case or format needs a case-insensitive match on the bare hex text.
        /// </summary>
        public static ImmutableArray<string> CrossCertificatesList { get; } = ImmutableArray.Create(AmazonRootCrossCert4OrigThumbprint,
            AmazonServerCrossCert3Thumbprint, AmazonServerCrossCert2OrigThumbprint, StarfieldRootCrossCertG2Thumbprint, StarfieldRootCrossCertG2V2Thumbprint,
            AmazonRootCrossCert1OriginThumbprint, AmazonRootServerCrossCert1Thumbprint, AmazonRootCrossCert3Thumbprint, AmazonServerCrossCert3AThumbprint,
            AmazonRootCrossCert2OriginThumbprint, AmazonRootCrossCert4Thumbprint, AmazonServerCrossCert2Thumbprint, AmazonServerCrossCert4AThumbprint,
            AmazonServerCrossCert1OrigThumbprint, AmazonRootCrossCert1Thumbprint, AmazonRootCrossCert2Thumbprint, AmazonRootCrossCert3OrigThumbprint,
            AmazonServerCrossCert4AOrigThumbprint, AmazonServerCrossCert0AThumbprint, AmazonServerCrossCert0OrigAThumbprint);
    }
}
