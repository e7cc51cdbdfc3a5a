// Starts the signaling service stand-in on its own, for a run of the program: on 127.0.0.1 at the
// port given (else a free one), until it is stopped (Ctrl+C or a termination signal). It accepts
// the access tokens that the cloud service stand-in at --cloud= accepts, and reaches each camera
// given as ID=HOST:PORT at that web server. It prints the element of the NorraRiaAddresses setting
// that points the program at it.
namespace SignalingService
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    internal static class Program
    {
        public static async Task Main(string[] args)
        {
            await using var server = new SignalingServer(args.Length > 0 && int.TryParse(args[0], out var port) ? port : 0);
            var cloud = args.Where(a => a.StartsWith("--cloud=")).Select(a => new Uri(a.Substring(8))).FirstOrDefault();
            using var http = new HttpClient();
            server.AcceptsOtherToken = token =>
            {
                if (cloud == null)
                {
                    return false;
                }

                // The cloud refuses (401) a token it did not give.
                using var request = new HttpRequestMessage(HttpMethod.Get, new Uri(cloud, "user/")) { Headers = { Authorization = new AuthenticationHeaderValue("Bearer", token) } };
                using var response = http.Send(request);
                return response.StatusCode != HttpStatusCode.Unauthorized;
            };
            foreach (var camera in args.Where(a => a.Contains('=') && !a.StartsWith("--")).Select(a => a.Split('=')))
            {
                server.AddCamera(camera[0], IPEndPoint.Parse(camera[1]));
            }

            Console.WriteLine($"<SignalingServiceAddress>{server.Address}</SignalingServiceAddress>");
            // Ctrl+C or a termination signal ends it (a second one ends it at once).
            var stopped = new TaskCompletionSource();
            Action<PosixSignalContext> stop = signal => signal.Cancel = stopped.TrySetResult();
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, stop);
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop);
            await stopped.Task;
        }
    }
}
