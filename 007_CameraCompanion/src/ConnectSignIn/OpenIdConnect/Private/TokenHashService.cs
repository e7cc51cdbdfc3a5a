/*
 * Wraps a token in fixed prefix and suffix strings and returns the SHA-512 digest of its UTF-8
 * bytes as Base64. Any non-fatal failure is logged and yields an empty string instead of an
 * exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Telvonex.Core.Logging;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
	internal static class TokenHashService
	{
		public static string ComputeHash(string token)
		{
			try
			{
				// A null token concatenates as empty, so it hashes the same as an empty token.
				var tokenHashString = "<token-hash-prefix>" + token + "<token-hash-suffix>";
				byte[] tokenHashBytes = Encoding.UTF8.GetBytes(tokenHashString);
				using (SHA512 shaProvider = new SHA512Managed())
				{
					var tokenHashOutput = shaProvider.ComputeHash(tokenHashBytes);
					// SHA-512 gives 64 bytes, so the result is always 88 Base64 characters.
					return Convert.ToBase64String(tokenHashOutput);
				}
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn("Could not compute hash for token.");
				return string.Empty;
			}
		}
	}
}
