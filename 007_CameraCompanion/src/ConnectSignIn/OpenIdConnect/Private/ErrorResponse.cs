/*
 * Carries only the error field of an error response body.
 */
namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
	internal class ErrorResponse
	{
		public string Error { get; set; }
	}
}
