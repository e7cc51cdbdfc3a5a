// Stand-in for the cloud service's firmware handling (on the device service): the firmware releases
// it knows per hardware id and track, each folder's policy (track, schedule), each device's status
// computed from the firmware it reports and the releases on its folder's track, and upgrades.
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private readonly Dictionary<string, JsonObject> firmwarePolicies = new Dictionary<string, JsonObject>();
        private readonly List<(string HardwareId, string Track, Version Version, int Id)> firmwareReleases = new List<(string, string, Version, int)>();

        /// <summary>The service gains a firmware release for the hardware id on the track ("Latest" or "LongTermSupport").</summary>
        public void ReleaseFirmware(string hardwareId, string track, string version)
        {
            lock (gate)
            {
                firmwareReleases.Add((hardwareId, track, Version.Parse(version), firmwareReleases.Count + 1));
            }
        }

        /// <summary>What a device tells the service of itself through its agent: its hardware id and firmware version.</summary>
        public void ReportDeviceFirmware(string deviceId, string hardwareId, string version)
        {
            lock (gate)
            {
                devices[deviceId]["hardwareId"] = hardwareId;
                devices[deviceId]["firmwareVersion"] = version;
            }
        }

        private void MapFirmware()
        {
            app.MapPut("/device/folders/{id}/firmware/policy", async (string id, HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                lock (gate)
                {
                    if (!folders.ContainsKey(id))
                    {
                        return Results.NotFound();
                    }

                    firmwarePolicies[id] = new JsonObject { ["track"] = Copy(body["track"]), ["scheduleType"] = Copy(body["scheduleType"]) };
                    return Results.NoContent();
                }
            });

            app.MapGet("/device/folders/{id}/firmware/status", (string id) =>
            {
                lock (gate)
                {
                    if (!folders.ContainsKey(id))
                    {
                        return Results.NotFound();
                    }

                    var statuses = devices.Values.Where(d => d["folder"]?["id"]?.GetValue<string>() == id)
                        .Select(d => new JsonObject { ["deviceId"] = Copy(d["id"]), ["status"] = FirmwareStatus(d) });
                    return Json(new JsonArray(statuses.ToArray<JsonNode>()));
                }
            });

            app.MapPost("/device/devices/{id}/firmware/upgrade", async (string id) =>
            {
                string version;
                JsonObject before, current;
                lock (gate)
                {
                    if (!devices.TryGetValue(id, out var device))
                    {
                        return Results.NotFound();
                    }

                    // Only a device with a newer release on its folder's track can be upgraded, once.
                    if (FirmwareStatus(device) != "CanDeployFirmware")
                    {
                        return Results.Conflict();
                    }

                    version = NewerReleases(device).Last().Version.ToString();
                    before = (JsonObject)Copy(device);
                    device["firmwareUpgrade"] = version;
                    device["maintenance"] = new JsonObject { ["maintainer"] = "deployment", ["operation"] = "firmware-install" };
                    current = (JsonObject)Copy(device);
                }

                // The device is in maintenance while the deployment runs (it ends as the agent reports the version).
                await PublishAsync("device", "updated", null, new JsonObject { ["device"] = current }, new JsonObject { ["device"] = before }, "maintenanceStarted");

                // The device's agent deploys it: the device restarts on it and its agent reports the version.
                _ = RunJobAsync(id, new JsonObject { ["type"] = "firmware", ["version"] = version }, TimeSpan.FromMinutes(1));
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });

            app.MapGet("/device/firmware/deployments", (string firmwareVersion, string hardwareId, string track) =>
            {
                lock (gate)
                {
                    var deployments = Newer(hardwareId, track, firmwareVersion).Select(r => new JsonObject
                    {
                        ["firmwareVersion"] = r.Version.ToString(),
                        ["firmwareId"] = r.Id.ToString(),
                        ["hash"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(r.HardwareId + "/" + r.Version)))
                    });
                    return Json(new JsonObject { ["firmwareDeployments"] = new JsonArray(deployments.ToArray<JsonNode>()) });
                }
            });
        }

        private string FirmwareStatus(JsonObject device)
        {
            return device["firmwareUpgrade"] != null ? "OngoingDeployment" : NewerReleases(device).Any() ? "CanDeployFirmware" : "UpToDate";
        }

        /// <summary>Releases for the device's hardware on its folder's track (Latest without a policy), newer than its firmware.</summary>
        private IEnumerable<(string HardwareId, string Track, Version Version, int Id)> NewerReleases(JsonObject device)
        {
            var track = firmwarePolicies.GetValueOrDefault(device["folder"]?["id"]?.GetValue<string>())?["track"]?.GetValue<string>() ?? "Latest";
            return Newer(device["hardwareId"]?.GetValue<string>(), track, device["firmwareVersion"]?.GetValue<string>());
        }

        private IEnumerable<(string HardwareId, string Track, Version Version, int Id)> Newer(string hardwareId, string track, string version)
        {
            var current = Version.TryParse(version, out var parsed) ? parsed : null;
            return firmwareReleases.Where(r => r.HardwareId == hardwareId && r.Track == track && current != null && r.Version > current).OrderBy(r => r.Version).ToList();
        }
    }
}
