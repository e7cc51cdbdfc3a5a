/*
 * Pulls the code and state parameters out of a redirect query string into an immutable pair.
 * Parsing always produces an object, even with missing values, and the boolean result says whether
 * both were found.
 */
using Telvonex.Core.Logging;
using System.Collections.Specialized;
using System.Web;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
	internal class OpenIdResponse
	{
		public OpenIdResponse(string code, string state)
		{
			Code = code;
			State = state;
		}

		public string Code { get; }

		public string State { get; }

		/// <summary>
		/// Key matching is exact and case-sensitive, so "Code" is not found. If a key repeats, the
		/// NameValueCollection indexer returns its values joined with commas.
		/// </summary>
		public static bool TryParseQueryString(string queryString, out OpenIdResponse openIdResponse)
		{
			NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(queryString);

			string code = null;
			string state = null;

			foreach (string key in nameValueCollection.Keys)
			{
				if (key == "code")
				{
					code = nameValueCollection[key.ToString()];
				}

				if (key == "state")
				{
					state = nameValueCollection[key.ToString()];
				}
			}

			if (code == null)
			{
				Log.Warn($"Could not find '{"code"}' in OpenId response.");
			}

			if (state == null)
			{
				Log.Warn($"Could not find '{"state"}' in OpenId response.");
			}

			// A partial response is still handed out; callers must check the return value before
			// using Code or State.
			openIdResponse = new OpenIdResponse(code, state);
			return code != null && state != null;
		}
	}
}
