/*
 * Base type for refresh outcomes. The error subclass carries a RefreshError value instead of
 * tokens.
 */
using Newtonsoft.Json;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
	internal class RefreshResponseError : RefreshResponse
	{
		public RefreshResponseError(RefreshError refreshError)
		{
			RefreshError = refreshError;
		}

		public RefreshError RefreshError { get; }
	}

	public class RefreshResponse
	{
	}
}
