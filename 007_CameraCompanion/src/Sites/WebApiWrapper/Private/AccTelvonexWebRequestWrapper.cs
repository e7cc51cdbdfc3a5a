using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telvonex.Web;
using Telvonex.Web.Sites.Rest;

namespace CameraCompanion.Sites.WebApiWrapper.Private
{
	/// <summary>
	/// The purpose of this class is to wrap the old Telvonex web api.
	/// All responses are wrapped internally so that we get an exception to catch
	/// in the new async await code. Otherwise we have no way of knowing if
	/// the request completes successfully.
	/// </summary>
	internal static class AccTelvonexWebRequestWrapper
	{
		/// <summary>
		/// Turns a response's error status into a typed exception so that async callers can catch
		/// failures; unlisted statuses become the base TelvonexWebException.
		/// </summary>
		public static async Task<Response<T>> SendRequestAndThrowIfErrorsAsync<T>(Task<Response<T>> request) where T : class
		{
			var response = await request;

			if( response.HasError )
			{
				switch( response.Status )
				{
					case ResponseStatus.InvalidCredentials:
						throw new InvalidCredentialsWebException(response.ErrorInfo);
					case ResponseStatus.ServerError:
						throw new TelvonexWebProtocolException(response.ErrorInfo);
					case ResponseStatus.NoServerContact:
						throw new NoContactWebException(response.ErrorInfo);
					default:
						throw new TelvonexWebException(response.ErrorInfo);
				}
			}

			return response;
		}

		/// <summary>
		/// Same mapping as above for requests that carry no payload.
		/// </summary>
		public static async Task<Response> SendRequestAndThrowIfErrorsAsync(Task<Response> request)
		{
			var response = await request;

			if( response.HasError )
			{
				switch( response.Status )
				{
					case ResponseStatus.InvalidCredentials:
						throw new InvalidCredentialsWebException(response.ErrorInfo);
					case ResponseStatus.ServerError:
						throw new TelvonexWebProtocolException(response.ErrorInfo);
					case ResponseStatus.NoServerContact:
						throw new NoContactWebException(response.ErrorInfo);
					default:
						throw new TelvonexWebException(response.ErrorInfo);
				}
			}

			return response;
		}
	}
}
