// Stand-in for the cloud service (the host, not rebuilt): an HTTP server on 127.0.0.1 that serves the
// paths the NorraRia clients call, each under /<service name>/ (the {0} of BaseAddressFormat), from
// state kept in memory, and an MQTT broker over WebSocket at /mqtt for the event stream. Requests
// need a bearer token that IssueToken gave and RevokeTokens has not withdrawn, but for the sign-in's
// and the revocation's.
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Hosting.Server;
    using Microsoft.AspNetCore.Hosting.Server.Features;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using MQTTnet;
    using MQTTnet.AspNetCore;
    using MQTTnet.Server;

    public sealed partial class CloudServiceStandIn : IAsyncDisposable
    {
        private readonly object gate = new object();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly Dictionary<string, JsonObject> organizations = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, JsonObject> folders = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, JsonObject> agents = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, JsonObject> devices = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, JsonObject> users = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, List<(string UserId, string RoleId)>> folderRoles = new Dictionary<string, List<(string, string)>>();
        private readonly Dictionary<string, List<string>> cloudStorageTriggers = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, JsonArray> schedules = new Dictionary<string, JsonArray>();
        private readonly Dictionary<string, JsonObject> videoSources = new Dictionary<string, JsonObject>();
        private readonly HashSet<string> optedInFolders = new HashSet<string>();
        private readonly List<string> storageRefreshes = new List<string>();
        private readonly List<JsonObject> events = new List<JsonObject>();
        private readonly TaskCompletionSource subscribed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly WebApplication app;
        private MqttServer mqttServer;
        private int nextId;

        private CloudServiceStandIn(WebApplication app)
        {
            this.app = app;
            this.users[UserId] = new JsonObject { ["hid"] = UserId, ["email"] = "user@example.com", ["firstName"] = "Site", ["lastName"] = "Owner", ["isPending"] = false };
        }

        /// <summary>The id (hid) of the signed-in user; the event stream's topic.</summary>
        public const string UserId = "user-1";

        /// <summary>The id of the role that a folder's creator holds in it.</summary>
        public const string AdministratorRoleId = "db231d97-107c-4292-a036-78a491c2fe06";

        /// <summary>Roles any folder offers, by id.</summary>
        public static readonly IReadOnlyDictionary<string, string> PredefinedRoles = new Dictionary<string, string>
        {
            [AdministratorRoleId] = "Administrator",
            ["e7acfed7-4196-43a7-89b6-3512ebbeff19"] = "Operator",
            ["f7fe7e93-f741-4c06-bbc8-f4989d4d94d0"] = "Viewer"
        };

        /// <summary>Completes once a client has subscribed to a topic of the broker (the event stream is open).</summary>
        public Task Subscribed => subscribed.Task;

        /// <summary>The ids of the devices whose companion storage configuration was refreshed, once per refresh.</summary>
        public IReadOnlyList<string> StorageRefreshes
        {
            get
            {
                lock (gate)
                {
                    return storageRefreshes.ToList();
                }
            }
        }

        /// <summary>http://127.0.0.1:port</summary>
        public Uri Address { get; private set; }

        /// <summary>The service addresses: {0} is the service's name.</summary>
        public string BaseAddressFormat => Address + "{0}";

        /// <summary>Starts the service on 127.0.0.1 at the port given, else at a free one.</summary>
        public static async Task<CloudServiceStandIn> StartAsync(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            builder.Services.AddHostedMqttServer(o => o.WithoutDefaultEndpoint());
            builder.Services.AddMqttConnectionHandler();
            builder.Services.AddConnections();
            builder.Services.AddRouting();

            var service = new CloudServiceStandIn(builder.Build());
            service.app.UseRouting();
            service.app.UseMqttServer(server =>
            {
                service.mqttServer = server;
                server.ClientSubscribedTopicAsync += _ => Task.FromResult(service.subscribed.TrySetResult());
            });
            service.app.Use(service.AuthorizeAsync);
            service.app.MapMqtt("/mqtt");
            service.MapFolders();
            service.MapDevicesAndAgents();
            service.MapUsers();
            service.MapCloudStorageAndEvents();
            service.MapVideoSources();
            service.MapTokenizerAndVmd();
            service.MapFirmware();
            service.MapEnrolment();
            service.MapSignIn();
            service.MapWebRtcOnboarding();

            await service.app.StartAsync();
            var address = service.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            service.Address = new Uri(address);
            return service;
        }

        public string IssueToken()
        {
            lock (gate)
            {
                var token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                return token;
            }
        }

        /// <summary>Every token given so far is refused from now on (401).</summary>
        public void RevokeTokens()
        {
            lock (gate)
            {
                tokens.Clear();
            }
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        private async Task AuthorizeAsync(HttpContext context, Func<Task> next)
        {
            string header = context.Request.Headers.Authorization;
            bool known;
            lock (gate)
            {
                known = header != null && header.StartsWith("Bearer ", StringComparison.Ordinal) && tokens.Contains(header.Substring(7));
            }

            // The sign-in and the revocation of a token take no bearer token: what they act on is in the request;
            // nor do the deployment service's installers and the agents' calls (an agent has no user's token).
            var open = context.Request.Path.StartsWithSegments("/mqtt") || context.Request.Path.StartsWithSegments(SignInPath) || context.Request.Path.StartsWithSegments("/revoke")
                || context.Request.Path.StartsWithSegments(DeploymentPath);
            if (!known && !open)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }

            await next();
        }

        private string NewId(string prefix)
        {
            lock (gate)
            {
                return $"{prefix}-{++nextId}";
            }
        }

        /// <summary>
        /// Records the event for the event feed and publishes it on the user's topic of the broker;
        /// its event type is the resource type unless given, its correlation id new unless given, its
        /// data the current and former resource unless given; fields are added beside the common ones.
        /// </summary>
        private Task PublishAsync(string resourceType, string action, string organizationId, JsonObject current, JsonObject before = null, string eventType = null, string correlationId = null, JsonObject data = null, JsonObject fields = null)
        {
            var now = DateTime.UtcNow.ToString("O");
            var evt = new JsonObject
            {
                ["action"] = action,
                ["eventType"] = eventType ?? resourceType,
                ["timestamp"] = now,
                ["version"] = "1",
                ["correlationId"] = correlationId ?? Guid.NewGuid().ToString(),
                ["organizationId"] = organizationId,
                ["receivedTimestamp"] = now,
                ["resourceType"] = resourceType,
                ["sourceEventId"] = Guid.NewGuid().ToString(),
                ["userHid"] = UserId,
                ["data"] = data ?? new JsonObject { ["current"] = current, ["before"] = before }
            };

            foreach (var field in fields ?? new JsonObject())
            {
                evt[field.Key] = Copy(field.Value);
            }

            lock (gate)
            {
                events.Add(evt);
            }

            var message = new MqttApplicationMessageBuilder()
                .WithTopic(UserId)
                .WithPayload(Encoding.UTF8.GetBytes(evt.ToJsonString()))
                .WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
                .Build();
            return mqttServer.InjectApplicationMessage(new InjectedMqttApplicationMessage(message) { SenderClientId = "cloud-service" });
        }

        private static IResult Json(JsonNode node, int status = StatusCodes.Status200OK)
        {
            return Results.Text(node?.ToJsonString() ?? "null", "application/json", Encoding.UTF8, status);
        }

        private static async Task<JsonObject> ReadAsync(HttpRequest request)
        {
            return (await JsonNode.ParseAsync(request.Body))?.AsObject();
        }

        private static JsonObject Reference(string id) => id == null ? null : new JsonObject { ["id"] = id };

        private static JsonNode Copy(JsonNode node) => node == null ? null : JsonNode.Parse(node.ToJsonString());
    }
}
