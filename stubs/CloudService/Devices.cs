// Stand-in for the cloud service: communication agents claimed into folders, the devices added
// through them (connected once added, while their agent is), the notification schedules of the devices' event topics,
// and the companion storage's refresh of a device's configuration.
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private void MapDevicesAndAgents()
        {
            // The claim is a job, as a device's add is: the answer carries its correlation id and an
            // operation event under it tells of its completion.
            app.MapPost("/communication/organizations/{organizationId}/communicationagents/claim", async (string organizationId, HttpRequest request, HttpResponse response) =>
            {
                var body = await ReadAsync(request);
                var folderId = body["folder"]?["id"]?.GetValue<string>();
                // An agent that registered is claimed under its identity (the token it was given names it).
                var registered = RegisteredAgent(body["token"]?.GetValue<string>());
                var agent = new JsonObject
                {
                    ["id"] = registered ?? NewId("agent"),
                    ["name"] = "Agent " + body["token"]?.GetValue<string>(),
                    ["type"] = "agent",
                    ["networkStatus"] = "connected",
                    ["folder"] = Reference(folderId)
                };
                lock (gate)
                {
                    if (folderId == null || !folders.ContainsKey(folderId))
                    {
                        return Results.NotFound();
                    }

                    agents[agent["id"].GetValue<string>()] = agent;
                }

                if (registered != null)
                {
                    // The registered agent, already connected to the service, is now the folder's.
                    var before = (JsonObject)Copy(agent);
                    before["networkStatus"] = "disconnected";
                    await PublishAsync("communicationAgent", "updated", null, new JsonObject { ["communicationAgent"] = Copy(agent) }, new JsonObject { ["communicationAgent"] = before });
                }

                await CompleteJobAsync(response);
                return Json(new JsonObject { ["id"] = Copy(agent["id"]), ["name"] = Copy(agent["name"]) }, StatusCodes.Status202Accepted);
            });

            app.MapDelete("/communication/communicationagents/{id}", (string id) =>
            {
                lock (gate)
                {
                    return agents.Remove(id) ? Results.NoContent() : Results.NotFound();
                }
            });

            app.MapGet("/communication/folders/{id}/communicationagents", (string id) =>
            {
                lock (gate)
                {
                    return Json(new JsonArray(agents.Values.Where(a => a["folder"]?["id"]?.GetValue<string>() == id).Select(Copy).ToArray()));
                }
            });

            app.MapPost("/device/v2/devices", async (HttpRequest request, HttpResponse response) =>
            {
                var body = await ReadAsync(request);
                var agentId = body["agent"]?["id"]?.GetValue<string>();
                JsonObject device;
                lock (gate)
                {
                    if (agentId == null || !agents.TryGetValue(agentId, out var agent))
                    {
                        return Results.NotFound();
                    }

                    device = new JsonObject
                    {
                        ["id"] = NewId("device"),
                        ["serialNumber"] = Copy(body["serialNumber"]),
                        ["name"] = Copy(body["name"]),
                        ["address"] = Copy(body["address"]),
                        ["networkStatus"] = "disconnected",
                        ["communicationAgent"] = Reference(agentId),
                        ["folder"] = Copy(agent["folder"])
                    };
                    DescribeAddedDevice(device);
                    devices[device["id"].GetValue<string>()] = device;
                }

                await PublishAsync("device", "created", null, new JsonObject { ["device"] = Copy(device) });
                // The agent reaches the device: a registered agent with the credentials it is given
                // (the device is connected if they let it in); through any other agent it is connected
                // while its agent is.
                var given = await RunJobAsync(device["id"].GetValue<string>(), new JsonObject
                {
                    ["type"] = "device",
                    ["username"] = Copy(body["username"]),
                    ["password"] = Copy(body["password"])
                }, TimeSpan.FromSeconds(30));
                (JsonObject Before, JsonObject Current) reached;
                lock (gate)
                {
                    reached = SetNetworkStatus(device, given == null ? AgentConnected(device) : given["error"] == null);
                }

                await PublishAsync("device", "updated", null, new JsonObject { ["device"] = reached.Current }, new JsonObject { ["device"] = reached.Before });
                await CompleteJobAsync(response);
                return Json(Copy(device), StatusCodes.Status202Accepted);
            });

            // The delete is a job, as the update is: the answer carries its correlation id, and the
            // job's completion comes as an operation event under that id.
            app.MapDelete("/device/v2/devices/{id}", async (string id, HttpResponse response) =>
            {
                JsonObject device;
                lock (gate)
                {
                    if (!devices.Remove(id, out device))
                    {
                        return Results.NotFound();
                    }

                    cloudStorageTriggers.Remove(id);
                }

                // A delete names itself in its event type, which is what the program reads of it.
                await PublishAsync("device", "deleted", null, null, new JsonObject { ["device"] = device }, eventType: "deleted");
                var correlationId = Guid.NewGuid().ToString();
                response.Headers["X-Telvonex-Correlation-Id"] = correlationId;
                await PublishAsync("operation", "updated", null, null, eventType: "completed", correlationId: correlationId);
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });

            app.MapGet("/device/devices/{id}", (string id) =>
            {
                lock (gate)
                {
                    return devices.TryGetValue(id, out var device) ? Json(Copy(device)) : Results.NotFound();
                }
            });

            // The update is a job: the answer carries its correlation id, and the job's completion
            // comes as an operation event under that id.
            app.MapPost("/device/devices/{id}", async (string id, HttpRequest request, HttpResponse response) =>
            {
                var body = await ReadAsync(request);
                lock (gate)
                {
                    if (!devices.TryGetValue(id, out var device))
                    {
                        return Results.NotFound();
                    }

                    foreach (var property in body.Where(p => p.Value != null))
                    {
                        device[property.Key] = Copy(property.Value);
                    }
                }

                var correlationId = Guid.NewGuid().ToString();
                response.Headers["X-Telvonex-Correlation-Id"] = correlationId;
                await PublishAsync("operation", "updated", null, null, eventType: "completed", correlationId: correlationId);
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });

            // Behind CompanionStorageServiceAddress: the storage service reads a device's
            // configuration again.
            app.MapPost("/api/devices/{id}/refresh", (string id) =>
            {
                lock (gate)
                {
                    if (!devices.ContainsKey(id))
                    {
                        return Results.NotFound();
                    }

                    storageRefreshes.Add(id);
                    return Results.NoContent();
                }
            });

            app.MapGet("/device/folders/{id}/devices", (string id) =>
            {
                lock (gate)
                {
                    return Json(new JsonArray(devices.Values.Where(d => d["folder"]?["id"]?.GetValue<string>() == id).Select(Copy).ToArray()));
                }
            });

            app.MapGet("/eventnotifier/devices/{id}/schedule", (string id) =>
            {
                lock (gate)
                {
                    return Json(new JsonObject { ["topicSchedules"] = Copy(schedules.GetValueOrDefault(id)) ?? new JsonArray() });
                }
            });

            app.MapPost("/eventnotifier/devices/{id}/schedule", async (string id, HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                lock (gate)
                {
                    var list = schedules.TryGetValue(id, out var existing) ? existing : schedules[id] = new JsonArray();
                    list.Add(body);
                    return Results.NoContent();
                }
            });

            app.MapDelete("/eventnotifier/devices/{id}/schedule", async (string id, HttpRequest request) =>
            {
                var topic = (await ReadAsync(request))["topic"]?.GetValue<string>();
                lock (gate)
                {
                    var entry = schedules.GetValueOrDefault(id)?.FirstOrDefault(s => s["topic"]?.GetValue<string>() == topic);
                    return entry != null && schedules[id].Remove(entry) ? Results.NoContent() : Results.NotFound();
                }
            });
        }
    }
}
