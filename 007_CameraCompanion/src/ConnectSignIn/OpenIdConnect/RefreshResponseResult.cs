/*
 * Successful token refresh payload that Json.NET builds through its constructor. Every field is
 * Required.Always, so a body missing any of them fails deserialization instead of producing
 * partial tokens.
 */
using System;
using CameraCompanion.ConnectSignIn.OpenIdConnect.Private;
using Newtonsoft.Json;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
	public class RefreshResponseResult : RefreshResponse
	{
		/// <summary>
		/// Parameter names match the property names, which lets Json.NET bind the JSON values to
		/// this constructor.
		/// </summary>
		public RefreshResponseResult(string accessToken, string refreshToken, TimeSpan expiresIn, string scope, string tokenType)
		{
			AccessToken = accessToken;
			RefreshToken = refreshToken;
			ExpiresIn = expiresIn;
			Scope = scope;
			TokenType = tokenType;
		}

		[JsonProperty("access_token", Required = Required.Always)]
		public string AccessToken { get; }

		[JsonProperty("refresh_token", Required = Required.Always)]
		public string RefreshToken { get; }

		/// <summary>
		/// The expires_in value goes through IntSecondsToTimeSpanJsonConverter to become a
		/// TimeSpan.
		/// </summary>
		[JsonProperty("expires_in", Required = Required.Always)]
		[JsonConverter(typeof(IntSecondsToTimeSpanJsonConverter))]
		public TimeSpan ExpiresIn { get; }

		[JsonProperty("scope", Required = Required.Always)]
		public string Scope { get; }

		[JsonProperty("token_type", Required = Required.Always)]
		public string TokenType { get; }
	}
}
