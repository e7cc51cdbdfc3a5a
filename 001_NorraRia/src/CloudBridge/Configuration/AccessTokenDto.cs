/*
 * Carries an access token, serialized as a JSON object whose single required key is "token".
 */
namespace NorraRia.CloudBridge.Configuration {

    using Newtonsoft.Json;
	public class AccessTokenDto
	{
        public AccessTokenDto(string token)
        {
            Token = token;
        }

        [JsonProperty("token", Required = Required.Always)]
        public string Token { get; }
    }
}
