// Stand-in for an application package as a device takes it and for the cloud's deployment agent
// application running on a device: a package is the stand-ins' own layout (a JSON manifest: name,
// nice name, version, application id, architecture, and for the agent the deployment service's
// address); the agent answers the program's registration at the device's address (when it is an IP
// address of this machine) on the agent's port, registers with the service it was built for, tells it
// of the device and of its connection going and coming back in a restart, and runs the jobs the
// service gives it (keep the credentials to reach the device with, install and start an
// application, deploy firmware).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.Applications
{
    internal static class Packages
    {
        /// <summary>
        /// Installs the package on the device (stopped), replacing an application of its name; a
        /// package for another architecture than the device's is refused; what is no package is kept as
        /// uploaded bytes only (null).
        /// </summary>
        public static CameraApplicationV2 Install(DeviceRecord device, byte[] package)
        {
            JsonObject manifest;
            try
            {
                manifest = JsonNode.Parse(package) as JsonObject;
            }
            catch (global::System.Text.Json.JsonException)
            {
                return null;
            }

            var name = manifest?["name"]?.GetValue<string>();
            if (name == null)
            {
                return null;
            }

            var architecture = manifest["architecture"]?.GetValue<string>();
            device.Parameters.TryGetValue(Parameters.Properties.System.Architecture, out var own);
            if (architecture != null && !string.Equals(architecture, own, StringComparison.OrdinalIgnoreCase))
            {
                throw new VapixException($"The package {name} is built for {architecture}, the device is {own ?? "of no known architecture"}.", HttpStatusCode.BadRequest);
            }

            var application = new CameraApplicationV2(name, manifest["niceName"]?.GetValue<string>() ?? name, manifest["version"]?.GetValue<string>(),
                ApplicationStatus.Stopped, manifest["applicationId"]?.GetValue<string>());
            var applications = device.Items<CameraApplicationV2>("Applications");
            lock (applications)
            {
                DeploymentAgent.Stop(device, name);
                applications.RemoveAll(a => a.Name == name);
                applications.Add(application);
            }

            device.Save("Package:" + name, manifest);
            return application;
        }
    }

    /// <summary>The deployment agent running on a device.</summary>
    internal sealed class DeploymentAgent
    {
        /// <summary>Under this name the device keeps the credentials its agent reaches it with (requests carried by the cloud relay are made with them).</summary>
        public const string CredentialsKey = "DeploymentAgent:Credentials";

        /// <summary>The port the agent application answers on.</summary>
        private const int Port = 20001;

        private static readonly ConcurrentDictionary<DeviceRecord, DeploymentAgent> Running = new ConcurrentDictionary<DeviceRecord, DeploymentAgent>();

        private readonly DeviceRecord device;
        private readonly string name;
        private readonly Uri service;
        private readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private HttpListener listener;
        private string identity;

        private DeploymentAgent(DeviceRecord device, string name, Uri service)
        {
            this.device = device;
            this.name = name;
            this.service = service;
        }

        /// <summary>Starts the application's agent, if the started application is an agent.</summary>
        public static void Start(DeviceRecord device, string application)
        {
            var manifest = device.Load<JsonObject>("Package:" + application);
            var service = manifest?["agent"]?["service"]?.GetValue<string>();
            if (service == null)
            {
                return;
            }

            var agent = new DeploymentAgent(device, application, new Uri(service));
            if (Running.TryAdd(device, agent))
            {
                agent.Listen();
                device.Restarting += agent.OnRestarting;
            }
        }

        /// <summary>Stops the application's agent (the application is stopped or removed).</summary>
        public static void Stop(DeviceRecord device, string application)
        {
            if (Running.TryGetValue(device, out var agent) && agent.name == application && Running.TryRemove(device, out _))
            {
                agent.Shut();
            }
        }

        private void Shut()
        {
            this.device.Restarting -= this.OnRestarting;
            this.stop.Cancel();
            try
            {
                this.listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>The agent answers at the device's address, where that is an IP address (a device of this machine).</summary>
        private void Listen()
        {
            var address = DeviceHost.HostOf(this.device);
            if (!IPAddress.TryParse(address, out _))
            {
                return;
            }

            this.listener = new HttpListener();
            this.listener.Prefixes.Add($"http://{address}:{Port}/");
            this.listener.Start();
            _ = Task.Run(async () =>
            {
                while (!this.stop.IsCancellationRequested)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await this.listener.GetContextAsync();
                    }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                    {
                        return;
                    }

                    _ = Task.Run(() => this.AnswerAsync(context));
                }
            });
        }

        private async Task AnswerAsync(HttpListenerContext context)
        {
            using var response = context.Response;
            try
            {
                var body = context.Request.HasEntityBody ? JsonNode.Parse(await new StreamReader(context.Request.InputStream).ReadToEndAsync()) as JsonObject : null;
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/api/registration" when context.Request.HttpMethod == "POST" && !this.device.IsRestarting:
                        var registration = await this.RegisterAsync(body?["name"]?.GetValue<string>());
                        await Write(response, registration);
                        return;
                    case "/api/proxy" when context.Request.HttpMethod == "POST":
                        this.device.Save("DeploymentAgent:Proxy", body?["proxy"]?.GetValue<string>());
                        await Write(response, new JsonObject());
                        return;
                    default:
                        response.StatusCode = (int)HttpStatusCode.NotFound;
                        return;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is global::System.Text.Json.JsonException)
            {
                // The agent cannot reach the service (or was sent no JSON).
                response.StatusCode = (int)HttpStatusCode.BadGateway;
            }
        }

        private static async Task Write(HttpListenerResponse response, JsonNode node)
        {
            var bytes = Encoding.UTF8.GetBytes(node.ToJsonString());
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            await response.OutputStream.WriteAsync(bytes);
        }

        /// <summary>Registers with the service under the name given, telling it of the device; then fetches the service's jobs.</summary>
        private async Task<JsonObject> RegisterAsync(string agentName)
        {
            var answer = await this.client.PostAsJsonAsync(new Uri(this.service, "agents"), new JsonObject { ["name"] = agentName, ["device"] = this.Describe() }, this.stop.Token);
            answer.EnsureSuccessStatusCode();
            var registration = JsonNode.Parse(await answer.Content.ReadAsStringAsync())!.AsObject();
            var first = this.identity == null;
            this.identity = registration["identity"]!.GetValue<string>();
            if (first)
            {
                _ = Task.Run(this.FetchJobsAsync);
            }

            return registration;
        }

        /// <summary>What the agent reads of its device.</summary>
        private JsonObject Describe()
        {
            string Parameter(string key) => this.device.Parameters.TryGetValue(key, out var value) ? value : null;
            return new JsonObject
            {
                ["serialNumber"] = Parameter(Parameters.Properties.System.SerialNumber),
                ["type"] = Parameter(Parameters.Brand.ProdType),
                ["model"] = Parameter("Brand.ProdNbr"),
                ["hardwareId"] = Parameter(Parameters.Properties.System.HardwareID),
                ["firmwareVersion"] = Parameter(Parameters.Properties.Firmware.Version),
                ["architecture"] = Parameter(Parameters.Properties.System.Architecture)
            };
        }

        /// <summary>Fetches and runs the service's jobs until the agent stops or the service is gone.</summary>
        private async Task FetchJobsAsync()
        {
            while (!this.stop.IsCancellationRequested)
            {
                try
                {
                    if (this.device.IsRestarting)
                    {
                        await Task.Delay(50, this.stop.Token);
                        continue;
                    }

                    var answer = await this.client.GetAsync(new Uri(this.service, $"agents/{this.identity}/jobs"), this.stop.Token);
                    if (answer.StatusCode == HttpStatusCode.OK)
                    {
                        var job = JsonNode.Parse(await answer.Content.ReadAsStringAsync())!.AsObject();
                        var error = await this.RunAsync(job);
                        await this.client.PostAsJsonAsync(new Uri(this.service, $"agents/{this.identity}/jobs/{job["id"]}"), new JsonObject { ["error"] = error }, this.stop.Token);
                    }
                    else if (!answer.IsSuccessStatusCode)
                    {
                        return;
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
                {
                    // The service is gone (or the agent stopped).
                    if (!this.stop.IsCancellationRequested)
                    {
                        Stop(this.device, this.name);
                    }

                    return;
                }
            }
        }

        /// <summary>Runs a job; the error, or null when done.</summary>
        private async Task<string> RunAsync(JsonObject job)
        {
            switch (job["type"]?.GetValue<string>())
            {
                case "install":
                    var package = await this.client.GetByteArrayAsync(job["downloadUrl"]!.GetValue<string>(), this.stop.Token);
                    try
                    {
                        var application = Packages.Install(this.device, package);
                        if (application == null)
                        {
                            return "The download is no application package.";
                        }

                        application.Status = ApplicationStatus.Running;
                        DeploymentAgent.Start(this.device, application.Name);
                        return null;
                    }
                    catch (VapixException e)
                    {
                        return e.Message;
                    }

                case "device":
                    // The service gives the agent the credentials to reach the device with: it keeps them if they let it in.
                    var credentials = new NetworkCredential(job["username"]?.GetValue<string>(), job["password"]?.GetValue<string>());
                    if (!this.device.Get<global::System.Collections.Generic.List<Users.User>>().Any(u => u.Name == credentials.UserName && u.Password == credentials.Password))
                    {
                        return "The credentials do not let the agent in.";
                    }

                    this.device.Save(CredentialsKey, credentials);
                    return null;
                case "firmware":
                    // The device restarts on the new firmware; the agent tells the service once it is back.
                    this.device.Parameters[Parameters.Properties.Firmware.Version] = job["version"]!.GetValue<string>();
                    this.device.Restart();
                    return null;
                default:
                    return "Unknown job.";
            }
        }

        /// <summary>
        /// The device restarts: its connection to the service goes, and comes back once the device
        /// answers again, when the agent tells the service of the device as it now is.
        /// </summary>
        private void OnRestarting()
        {
            if (this.identity == null)
            {
                return;
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    await this.client.PostAsJsonAsync(new Uri(this.service, $"agents/{this.identity}/connection"), new JsonObject { ["connected"] = false }, this.stop.Token);
                    while (this.device.IsRestarting)
                    {
                        await Task.Delay(20, this.stop.Token);
                    }

                    await this.client.PostAsJsonAsync(new Uri(this.service, $"agents/{this.identity}/device"), this.Describe(), this.stop.Token);
                    await this.client.PostAsJsonAsync(new Uri(this.service, $"agents/{this.identity}/connection"), new JsonObject { ["connected"] = true }, this.stop.Token);
                }
                catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
                {
                }
            });
        }
    }
}
