// Stand-in for the cloud service: the cloud storage of devices (a bucket per action rule), the
// event feed, and the signed address of the event stream's broker.
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private void MapCloudStorageAndEvents()
        {
            app.MapGet("/cloudstorage/cloudstorage/{deviceId}", (string deviceId) =>
            {
                lock (gate)
                {
                    if (!devices.ContainsKey(deviceId))
                    {
                        return Results.NotFound();
                    }

                    var triggers = cloudStorageTriggers.GetValueOrDefault(deviceId) ?? new();
                    return Json(new JsonObject
                    {
                        ["buckets"] = new JsonArray(triggers.Select(t => (JsonNode)new JsonObject { ["trigger"] = t }).ToArray()),
                        ["status"] = triggers.Count > 0 ? "active" : "inactive"
                    });
                }
            });

            app.MapPost("/cloudstorage/cloudstorage/{deviceId}/{rule}", (string deviceId, string rule) =>
            {
                lock (gate)
                {
                    if (!devices.ContainsKey(deviceId))
                    {
                        return Results.NotFound();
                    }

                    var triggers = cloudStorageTriggers.TryGetValue(deviceId, out var existing) ? existing : cloudStorageTriggers[deviceId] = new();
                    if (!triggers.Contains(rule))
                    {
                        triggers.Add(rule);
                    }

                    return Results.StatusCode(StatusCodes.Status202Accepted);
                }
            });

            app.MapDelete("/cloudstorage/cloudstorage/{deviceId}/{rule}", (string deviceId, string rule) =>
            {
                lock (gate)
                {
                    return cloudStorageTriggers.TryGetValue(deviceId, out var triggers) && triggers.Remove(rule)
                        ? Results.StatusCode(StatusCodes.Status202Accepted)
                        : Results.NotFound();
                }
            });

            // No recording is ever made here, so a device with cloud storage has none yet.
            app.MapGet("/cloudstorage/cloudstorage/{deviceId}/{rule}/count", (string deviceId, string rule) =>
                HasTrigger(deviceId, rule) ? Json(new JsonObject { ["count"] = 0 }) : Results.NotFound());

            app.MapGet("/cloudstorage/cloudstorage/{deviceId}/{rule}/earliesttime", (string deviceId, string rule) =>
                HasTrigger(deviceId, rule) ? Json(new JsonObject { ["startTime"] = 0 }) : Results.NotFound());

            app.MapGet("/eventfeed/events", (bool newer, long? receivedtimestamp, int size) =>
            {
                var from = DateTimeOffset.FromUnixTimeMilliseconds(receivedtimestamp ?? 0).UtcDateTime;
                lock (gate)
                {
                    var selected = events.Where(e => !newer || DateTime.Parse(e["receivedTimestamp"].GetValue<string>()).ToUniversalTime() > from);
                    return Json(new JsonArray(selected.TakeLast(size).Select(Copy).ToArray()));
                }
            });

            app.MapGet("/eventfeed/sites/{siteId}/events", (string siteId, int size, string resourceType) =>
            {
                lock (gate)
                {
                    var selected = events.Where(e => (resourceType == null || e["resourceType"].GetValue<string>() == resourceType) && e.ToJsonString().Contains($"\"{siteId}\""));
                    return Json(new JsonObject { ["nextToken"] = null, ["events"] = new JsonArray(selected.TakeLast(size).Select(Copy).ToArray()) });
                }
            });

            app.MapGet("/eventnotifier/signed-url", () =>
                Json(new JsonObject { ["url"] = $"ws://{Address.Authority}/mqtt" }));
        }

        private bool HasTrigger(string deviceId, string rule)
        {
            lock (gate)
            {
                return cloudStorageTriggers.TryGetValue(deviceId, out var triggers) && triggers.Contains(rule);
            }
        }
    }
}
