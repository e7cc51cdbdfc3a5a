// Stand-in for the cloud service's deployment service and the agents that devices run: the agent
// application's installers per architecture (and the VMD application's, which the service deploys
// through an agent), each a package in the stand-ins' own layout (a JSON manifest: the application's
// name, version, id, architecture, and for the agent the service's address); an agent's registration
// (a token to claim it with and its identity, under which it is claimed); the jobs an agent fetches
// and answers (install an application, deploy firmware); and what an agent tells of itself and its
// device (its connection, the device's type, model, hardware id and firmware).
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        /// <summary>The deployment service's paths; an agent calls them with its identity, not a user's token.</summary>
        private const string DeploymentPath = "/deployment";

        /// <summary>The name the agent application has on a device.</summary>
        private const string AgentApplicationName = "NorraRiaDeploymentAgentAcap";

        /// <summary>The operating system the installers are built for.</summary>
        private const string InstallerOs = "axislinux";

        /// <summary>The architectures (as the deployment service names them) the service has installers for.</summary>
        private static readonly string[] Architectures = { "aarch64", "armv7hf", "armv7", "armv6", "mipsisa32r2el" };

        private readonly Dictionary<string, EnrolledAgent> enrolledAgents = new Dictionary<string, EnrolledAgent>();

        private void MapEnrolment()
        {
            app.MapGet(DeploymentPath + "/public/api/deployments/installers", (string architecture) =>
            {
                if (!Architectures.Contains(architecture))
                {
                    return Json(new JsonArray());
                }

                var file = InstallerFile("agent", architecture);
                return Json(new JsonArray(new JsonObject
                {
                    ["os"] = InstallerOs,
                    ["file"] = file,
                    ["sha256Checksum"] = Convert.ToHexString(SHA256.HashData(Package(file))),
                    ["downloadUrl"] = new Uri(Address, DeploymentPath + "/installers/" + file).ToString()
                }));
            });

            app.MapGet(DeploymentPath + "/installers/{file}", (string file) =>
            {
                var package = Package(file);
                return package == null ? Results.NotFound() : Results.Bytes(package, "application/octet-stream");
            });

            // The agent on a device registers: it is given the token to be claimed with and its identity.
            app.MapPost(DeploymentPath + "/agents", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var agent = new EnrolledAgent
                {
                    Identity = NewId("agent"),
                    Token = Guid.NewGuid().ToString("N"),
                    Name = body["name"]?.GetValue<string>(),
                    Device = body["device"] as JsonObject ?? new JsonObject()
                };
                lock (gate)
                {
                    enrolledAgents[agent.Identity] = agent;
                }

                return Json(new JsonObject { ["token"] = agent.Token, ["identity"] = agent.Identity }, StatusCodes.Status201Created);
            });

            // The agent's next job, waited for up to ten seconds (204 when none came).
            app.MapGet(DeploymentPath + "/agents/{identity}/jobs", async (string identity, CancellationToken ct) =>
            {
                EnrolledAgent agent;
                lock (gate)
                {
                    if (!enrolledAgents.TryGetValue(identity, out agent))
                    {
                        return Results.NotFound();
                    }
                }

                if (!await agent.Pending.WaitAsync(TimeSpan.FromSeconds(10), ct))
                {
                    return Results.NoContent();
                }

                lock (gate)
                {
                    return Json(Copy(agent.Jobs.Dequeue()));
                }
            });

            app.MapPost(DeploymentPath + "/agents/{identity}/jobs/{jobId}", async (string identity, string jobId, HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                TaskCompletionSource<JsonObject> job = null;
                lock (gate)
                {
                    if (enrolledAgents.TryGetValue(identity, out var agent))
                    {
                        agent.Results.Remove(jobId, out job);
                    }
                }

                return job != null && job.TrySetResult(body) ? Results.NoContent() : Results.NotFound();
            });

            // The agent's connection to the service went or came back (its device restarting).
            app.MapPost(DeploymentPath + "/agents/{identity}/connection", async (string identity, HttpRequest request) =>
            {
                var connected = (await ReadAsync(request))["connected"]?.GetValue<bool>() == true;
                List<(JsonObject Before, JsonObject Current)> changes;
                lock (gate)
                {
                    if (!enrolledAgents.ContainsKey(identity))
                    {
                        return Results.NotFound();
                    }

                    changes = devices.Values.Where(d => d["communicationAgent"]?["id"]?.GetValue<string>() == identity)
                        .Select(d => SetNetworkStatus(d, connected)).ToList();
                }

                foreach (var (before, current) in changes)
                {
                    await PublishAsync("device", "updated", null, new JsonObject { ["device"] = current }, new JsonObject { ["device"] = before });
                }

                return Results.NoContent();
            });

            // What the agent reads of its device (type, model, hardware id, firmware version ...).
            app.MapPost(DeploymentPath + "/agents/{identity}/device", async (string identity, HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                JsonObject before = null, current = null;
                lock (gate)
                {
                    if (!enrolledAgents.TryGetValue(identity, out var agent))
                    {
                        return Results.NotFound();
                    }

                    agent.Device = body;
                    var device = devices.Values.FirstOrDefault(d => IsAgentsOwnDevice(d, identity));
                    if (device != null)
                    {
                        before = (JsonObject)Copy(device);
                        Describe(device, body);
                        current = (JsonObject)Copy(device);
                    }
                }

                if (current != null)
                {
                    await PublishAsync("device", "updated", null, new JsonObject { ["device"] = current }, new JsonObject { ["device"] = before });
                }

                // A firmware deployment that ended takes the device out of maintenance.
                if (before?["maintenance"] != null && current["maintenance"] == null)
                {
                    await PublishAsync("device", "updated", null, new JsonObject { ["device"] = Copy(current) }, new JsonObject { ["device"] = Copy(before) }, "maintenanceStopped");
                }

                return Results.NoContent();
            });
        }

        /// <summary>A request that the service runs as a job: the answer carries the job's correlation id, and an operation event under it tells of its completion.</summary>
        private Task CompleteJobAsync(HttpResponse response)
        {
            var correlationId = Guid.NewGuid().ToString();
            response.Headers["X-Telvonex-Correlation-Id"] = correlationId;
            return PublishAsync("operation", "updated", null, null, eventType: "completed", correlationId: correlationId);
        }

        /// <summary>The identity of the registered agent that a claim's token belongs to, or null.</summary>
        private string RegisteredAgent(string token)
        {
            lock (gate)
            {
                return enrolledAgents.Values.FirstOrDefault(a => a.Token == token)?.Identity;
            }
        }

        /// <summary>
        /// A device added through an agent that runs on it (the program gives such a device the agent's
        /// own address, the loopback) gets what the agent read of it.
        /// </summary>
        private void DescribeAddedDevice(JsonObject device)
        {
            var identity = device["communicationAgent"]?["id"]?.GetValue<string>();
            if (identity != null && enrolledAgents.TryGetValue(identity, out var agent) && IsAgentsOwnDevice(device, identity))
            {
                Describe(device, agent.Device);
            }
        }

        private bool IsAgentsOwnDevice(JsonObject device, string identity)
        {
            return device["communicationAgent"]?["id"]?.GetValue<string>() == identity
                && Uri.TryCreate(device["address"]?.GetValue<string>(), UriKind.Absolute, out var address) && address.IsLoopback;
        }

        /// <summary>Whether the agent a device was added through is connected: a registered agent by its own word (one that did not answer is not), any other as claimed.</summary>
        private bool AgentConnected(JsonObject device)
        {
            var identity = device["communicationAgent"]?["id"]?.GetValue<string>();
            return identity == null || !enrolledAgents.ContainsKey(identity);
        }

        private static void Describe(JsonObject device, JsonObject description)
        {
            foreach (var name in new[] { "type", "model", "hardwareId", "firmwareVersion" })
            {
                if (description?[name] != null)
                {
                    device[name] = Copy(description[name]);
                }
            }

            // The upgrade is over once the device runs the version it was upgraded to, and so is its maintenance.
            if (device["firmwareUpgrade"] != null && Version.TryParse(device["firmwareVersion"]?.GetValue<string>(), out var running)
                && running >= Version.Parse(device["firmwareUpgrade"].GetValue<string>()))
            {
                device.Remove("firmwareUpgrade");
                device.Remove("maintenance");
            }
        }

        private (JsonObject Before, JsonObject Current) SetNetworkStatus(JsonObject device, bool connected)
        {
            var before = (JsonObject)Copy(device);
            device["networkStatus"] = connected ? "connected" : "disconnected";
            return (before, (JsonObject)Copy(device));
        }

        /// <summary>
        /// Hands a job to the registered agent that a device was added through and waits for its answer;
        /// null when the device has no such agent or the agent did not answer in time.
        /// </summary>
        private async Task<JsonObject> RunJobAsync(string deviceId, JsonObject job, TimeSpan timeout)
        {
            var done = new TaskCompletionSource<JsonObject>(TaskCreationOptions.RunContinuationsAsynchronously);
            EnrolledAgent agent;
            lock (gate)
            {
                var identity = devices.GetValueOrDefault(deviceId)?["communicationAgent"]?["id"]?.GetValue<string>();
                if (identity == null || !enrolledAgents.TryGetValue(identity, out agent))
                {
                    return null;
                }

                job["id"] = NewId("job");
                agent.Results[job["id"].GetValue<string>()] = done;
                agent.Jobs.Enqueue(job);
            }

            agent.Pending.Release();
            try
            {
                return await done.Task.WaitAsync(timeout);
            }
            catch (TimeoutException)
            {
                return null;
            }
        }

        /// <summary>The architecture of a device as its agent read it, as the deployment service names it.</summary>
        private string ArchitectureOf(string deviceId)
        {
            lock (gate)
            {
                var identity = devices.GetValueOrDefault(deviceId)?["communicationAgent"]?["id"]?.GetValue<string>();
                return identity != null && enrolledAgents.TryGetValue(identity, out var agent) ? agent.Device["architecture"]?.GetValue<string>() : null;
            }
        }

        private static string InstallerFile(string application, string architecture) => $"{application}_{architecture}.eap";

        /// <summary>The package an installer file holds (the application and architecture are in its name), or null.</summary>
        private byte[] Package(string file)
        {
            var parts = file.EndsWith(".eap", StringComparison.Ordinal) ? file[..^4].Split('_') : Array.Empty<string>();
            if (parts.Length != 2 || !Architectures.Contains(parts[1]))
            {
                return null;
            }

            var manifest = parts[0] switch
            {
                "agent" => new JsonObject
                {
                    ["name"] = AgentApplicationName,
                    ["niceName"] = "Deployment agent",
                    ["version"] = "1.0",
                    ["agent"] = new JsonObject { ["service"] = new Uri(Address, DeploymentPath + "/").ToString() }
                },
                "vmd" => new JsonObject { ["name"] = "vmd", ["niceName"] = "Video Motion Detection", ["version"] = "4", ["applicationId"] = VmdApplicationId },
                _ => null
            };
            if (manifest == null)
            {
                return null;
            }

            manifest["architecture"] = parts[1];
            return Encoding.UTF8.GetBytes(manifest.ToJsonString());
        }

        private sealed class EnrolledAgent
        {
            public string Identity { get; init; }

            public string Token { get; init; }

            public string Name { get; init; }

            /// <summary>What the agent read of its device.</summary>
            public JsonObject Device { get; set; }

            public Queue<JsonObject> Jobs { get; } = new Queue<JsonObject>();

            public SemaphoreSlim Pending { get; } = new SemaphoreSlim(0);

            public Dictionary<string, TaskCompletionSource<JsonObject>> Results { get; } = new Dictionary<string, TaskCompletionSource<JsonObject>>();
        }
    }
}
