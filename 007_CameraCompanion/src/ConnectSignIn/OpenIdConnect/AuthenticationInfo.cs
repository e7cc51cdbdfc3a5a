/*
 * XML-serializable record of a client id, the stored access and refresh token strings and their
 * expiry text. The two hashed properties are XmlIgnore, so they are never written or read back.
 */
using System.Xml.Serialization;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
	[XmlRoot("AuthenticationInfo")]
	public class AuthenticationInfo
	{
		[XmlElement("ClientId")]
		public string ClientId { get; set; }

		[XmlElement("AccessToken")]
		public string EncryptedAccessToken { get; set; }

		[XmlElement("RefreshToken")]
		public string EncryptedRefreshToken { get; set; }

		[XmlElement("ExpireDateTime")]
		public string ExpireDateTime { get; set; }

		[XmlIgnore]
		public string HashedAccessToken { get; set; }

		[XmlIgnore]
		public string HashedRefreshToken { get; set; }
	}
}
