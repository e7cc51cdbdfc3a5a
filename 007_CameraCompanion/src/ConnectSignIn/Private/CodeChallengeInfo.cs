/*
 * Builds a PKCE pair for the S256 method: a random code verifier, and as its challenge the
 * Base64url SHA-256 hash of the verifier's UTF-8 bytes. The challenge goes out with the
 * authorization request and the verifier with the token request.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class CodeChallengeInfo
    {
        private const string DefaultCodeChallengeMethod = "S256";

        public CodeChallengeInfo()
        {
            var codeVerifier = CreateCodeVerifier();

            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] sha256Hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(codeVerifier));
                CodeChallenge = ToBase64UrlEncodedString(sha256Hash);
            }
            CodeVerifier = codeVerifier;
            CodeChallengeMethod = DefaultCodeChallengeMethod;
        }

        private static string ToBase64UrlEncodedString(byte[] bytes)
        {
            // Gives Base64url without padding: 32 hash bytes make 44 Base64 characters ending in
            // one '=', which drops to 43.
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').Replace("=", "");
        }

        private static string CreateCodeVerifier()
        {
            // Two GUIDs in "N" form, 32 hex digits each, give a 64-character verifier.
            return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        }

        public string CodeChallenge { get; }
        public string CodeChallengeMethod { get; }
        public string CodeVerifier { get; }
    }
}
