namespace Telvonex.MediaEngine.UI.Private
{
    using System;

    /// <summary>
    /// Static class for obscuring uri key/nonce.
    /// </summary>
    public static class UriEncryptionObscureService
    {
        /// <summary>
        /// Would obscure uri key and nonce when encrypted.
        /// </summary>
        /// <param name="source">The source string to obscure.</param>
        /// <returns>Uri with obscured key and nonce values.</returns>
        public static string GetSourceWithObscuredEncryption(string source)
        {
            source = GetObscuredValue(source, "key=");
            source = GetObscuredValue(source, "nonce=");

            return source;
        }

        /// <summary>
        /// Masks the first match only, from after the marker to the next '&amp;'. For example
        /// "a?key=abc&amp;b=1" becomes "a?key=*&amp;b=1". The match is plain text, so "monkey="
        /// would match too. A null source gives an empty string.
        /// </summary>
        private static string GetObscuredValue(string source, string key)
        {
            if (source == null)
            {
                return string.Empty;
            }

            var keyIndex = source.IndexOf(key, StringComparison.Ordinal);
            if (keyIndex == -1)
            {
                return source;
            }

            var additionalParamIndex = source.IndexOf("&", keyIndex, StringComparison.Ordinal);

            return
                additionalParamIndex == -1
                    ? $"{source.Substring(0, keyIndex)}{key}*"
                    : $"{source.Substring(0, keyIndex)}{key}*{source.Substring(additionalParamIndex)}";
        }
    }
}
