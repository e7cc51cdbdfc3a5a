/*
 * Token endpoint response mapped from the standard OAuth and OpenID Connect JSON names. Unlike the
 * refresh result, no field is required, so absent values arrive as null strings or a default
 * TimeSpan.
 */
using System;
using CameraCompanion.ConnectSignIn.OpenIdConnect.Private;
using Newtonsoft.Json;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
	public class TokenResponse
	{
		public TokenResponse(
			string accessToken,
			string refreshToken,
			string idToken,
			string tokenType,
			TimeSpan expiresIn)
		{
			this.AccessToken = accessToken;
			this.RefreshToken = refreshToken;
			this.ExpiresIn = expiresIn;
			this.IdToken = idToken;
			this.TokenType = tokenType;
		}

		[JsonProperty("access_token")]
		public string AccessToken { get; }

		[JsonProperty("refresh_token")]
		public string RefreshToken { get; }

		[JsonProperty("expires_in")]
		[JsonConverter(typeof(IntSecondsToTimeSpanJsonConverter))]
		public TimeSpan ExpiresIn { get; }

		[JsonProperty("id_token")]
		public string IdToken { get; }

		[JsonProperty("token_type")]
		public string TokenType { get; }
	}
}
