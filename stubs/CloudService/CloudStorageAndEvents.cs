// Stand-in for the cloud service: the cloud storage of devices (a bucket per action rule, holding
// the recordings that the device's events start), the events that devices send, the event feed, and
// the signed address of the event stream's broker.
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
        /// <summary>
        /// Holds the start time of each recording, keyed by device id and action rule.
        /// SendDeviceEventAsync adds entries under the gate, and nothing here or in the device
        /// delete removes them, so a rule that is removed and added again still counts its earlier
        /// recordings.
        /// </summary>
        private readonly Dictionary<(string DeviceId, string Rule), List<DateTime>> cloudRecordings = new();

        /// <summary>
        /// What a device sends the service when one of its events fires (its topic, the device's UTC
        /// time and the event's values): a metadata event of the device's site on the event feed and
        /// the user's topic; an event that turns active (Active 1) starts a recording in each bucket
        /// of the device's cloud storage.
        /// </summary>
        public Task SendDeviceEventAsync(string serialNumber, string topic, DateTime utcTime, IReadOnlyDictionary<string, string> values)
        {
            // Declared outside the lock because the publish after it needs both values and runs
            // without holding the gate.
            JsonObject device;
            string organizationId;
            lock (gate)
            {
                // Single throws when no device, or more than one, has this serial number, and the
                // event is then neither recorded nor published.
                device = devices.Values.Single(d => d["serialNumber"]?.GetValue<string>() == serialNumber);
                var deviceId = device["id"].GetValue<string>();
                // Only an event whose Active value is "1" records anything. Any other value, or a
                // device with no triggers, iterates an empty list. For example, with triggers r1
                // and r2 and Active "1", one time is added to each of the two buckets.
                foreach (var rule in values.GetValueOrDefault("Active") == "1" ? cloudStorageTriggers.GetValueOrDefault(deviceId) ?? new() : new())
                {
                    // The first recording of a rule creates its list. Sending the same time twice
                    // counts as two recordings.
                    cloudRecordings.TryAdd((deviceId, rule), new());
                    cloudRecordings[(deviceId, rule)].Add(utcTime);
                }

                // The site is the parent of the device's folder. With no folder the lookup falls
                // back to the empty string and finds nothing. That case, an unknown folder, or a
                // folder without a parent all give a null organization id.
                organizationId = folders.GetValueOrDefault(device["folder"]?["id"]?.GetValue<string>() ?? string.Empty)?["parent"]?["id"]?.GetValue<string>();
            }

            var metadataEvent = new JsonObject
            {
                ["serialNumber"] = serialNumber,
                ["topic"] = topic,
                ["utcTimeStamp"] = utcTime.ToString("O"),
                ["data"] = new JsonArray(values.Select(v => (JsonNode)new JsonObject { ["name"] = v.Key, ["value"] = v.Value }).ToArray()),
                ["source"] = new JsonArray()
            };
            // The device is copied because a JsonNode that already belongs to the devices table
            // cannot be added to a second parent.
            return PublishAsync("metadataEvent", "created", organizationId, new JsonObject { ["device"] = Copy(device), ["metadataEvent"] = metadataEvent });
        }

        private void MapCloudStorageAndEvents()
        {
            // The status is "active" when at least one rule is a trigger, and "inactive"
            // otherwise.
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

            // Adds the rule once. Posting it again changes nothing but still answers 202. An
            // unknown device answers 404.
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

            // Answers 404 when the device has no trigger list or the rule is not in it. Whether
            // the device itself exists is not checked.
            app.MapDelete("/cloudstorage/cloudstorage/{deviceId}/{rule}", (string deviceId, string rule) =>
            {
                lock (gate)
                {
                    return cloudStorageTriggers.TryGetValue(deviceId, out var triggers) && triggers.Remove(rule)
                        ? Results.StatusCode(StatusCodes.Status202Accepted)
                        : Results.NotFound();
                }
            });

            // The count includes every recording kept for the rule, including those made before it
            // was last removed.
            app.MapGet("/cloudstorage/cloudstorage/{deviceId}/{rule}/count", (string deviceId, string rule) =>
                HasTrigger(deviceId, rule) ? Json(new JsonObject { ["count"] = Recordings(deviceId, rule).Count }) : Results.NotFound());

            // Seconds since 1970 (UTC); 0 while the bucket holds no recording.
            app.MapGet("/cloudstorage/cloudstorage/{deviceId}/{rule}/earliesttime", (string deviceId, string rule) =>
                HasTrigger(deviceId, rule)
                    ? Json(new JsonObject { ["startTime"] = Recordings(deviceId, rule).Select(t => new DateTimeOffset(t).ToUnixTimeSeconds()).DefaultIfEmpty().Min() })
                    : Results.NotFound());

            // With newer false, every event is eligible. With newer true, only events received
            // after the given milliseconds since 1970 qualify, and a missing timestamp means 0.
            // TakeLast keeps the latest size events in recorded order: 5 events with size 2 give
            // the 4th and 5th, and size 0 gives an empty array.
            app.MapGet("/eventfeed/events", (bool newer, long? receivedtimestamp, int size) =>
            {
                var from = DateTimeOffset.FromUnixTimeMilliseconds(receivedtimestamp ?? 0).UtcDateTime;
                lock (gate)
                {
                    var selected = events.Where(e => !newer || DateTime.Parse(e["receivedTimestamp"].GetValue<string>()).ToUniversalTime() > from);
                    return Json(new JsonArray(selected.TakeLast(size).Select(Copy).ToArray()));
                }
            });

            // A site matches by a text search for the quoted id anywhere in the serialized event,
            // so any field holding that exact string counts, not only organizationId. nextToken is
            // null, so everything comes in one page.
            app.MapGet("/eventfeed/sites/{siteId}/events", (string siteId, int size, string resourceType) =>
            {
                lock (gate)
                {
                    var selected = events.Where(e => (resourceType == null || e["resourceType"].GetValue<string>() == resourceType) && e.ToJsonString().Contains($"\"{siteId}\""));
                    return Json(new JsonObject { ["nextToken"] = null, ["events"] = new JsonArray(selected.TakeLast(size).Select(Copy).ToArray()) });
                }
            });

            // Hands back the broker mapped at /mqtt on this same server, as a ws address built
            // from the host and port. It carries no signature or query.
            app.MapGet("/eventnotifier/signed-url", () =>
                Json(new JsonObject { ["url"] = $"ws://{Address.Authority}/mqtt" }));
        }

        /// <summary>
        /// Returns a copy taken under the gate, so callers can count it or take its minimum outside
        /// the lock while recordings are added. It returns an empty list when there are none.
        /// </summary>
        private List<DateTime> Recordings(string deviceId, string rule)
        {
            lock (gate)
            {
                return cloudRecordings.GetValueOrDefault((deviceId, rule))?.ToList() ?? new();
            }
        }

        /// <summary>
        /// An unknown device has no trigger list and gives false, which the routes answer with 404.
        /// </summary>
        private bool HasTrigger(string deviceId, string rule)
        {
            lock (gate)
            {
                return cloudStorageTriggers.TryGetValue(deviceId, out var triggers) && triggers.Contains(rule);
            }
        }
    }
}
