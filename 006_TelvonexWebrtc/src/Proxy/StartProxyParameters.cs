/*
 * Holds the settings that each proxied connection needs: the target, the signaling server address,
 * the token callbacks and the expected client credentials in Basic form. These are precomputed
 * once for TcpConnectionHandler to compare.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Telvonex.Webrtc.Proxy
{
    public class StartProxyParameters
    {
        public StartProxyParameters(
            Target target,
            string signalServerAddress,
            NetworkCredential credentials,
            Func<Task> refreshAccessToken,
            Func<string> accessTokenProvider)
        {
            Target = target;
            SignalServerAddress = signalServerAddress;
            RefreshAccessToken = refreshAccessToken;
            AccessTokenProvider = accessTokenProvider;
            // Encodes "user:password" the same way a Basic Authorization header does; for example,
            // user "a" with password "b" gives "a:b", which encodes to "YTpi".
            Base64Credentials = Convert.ToBase64String(
                Encoding.ASCII.GetBytes($"{credentials.UserName}:{credentials.Password}"));
        }

        public Target Target { get; }

        public string SignalServerAddress { get; }

        public string Base64Credentials { get; }

        public Func<Task> RefreshAccessToken { get; }

        public Func<string> AccessTokenProvider { get; }
    }
}
