// Stand-in for the cloud's WebRTC onboarding service (behind WebRtcServiceAddress): the WebRTC
// releases it knows per track, and the version installed on each device. Onboarding a device of
// the site named installs the track's latest release on it, as a job whose completion (or failure,
// when the track has no release) comes as a webrtc-onboard-service event under the answer's
// correlation id; the version check answers the device's installed version and the track's latest.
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
        private readonly List<(string Track, Version Version)> webRtcReleases = new List<(string, Version)>();
        private readonly Dictionary<string, Version> webRtcInstalled = new Dictionary<string, Version>();

        /// <summary>The service gains a release of the device's WebRTC part on the track.</summary>
        public void ReleaseWebRtc(string track, string version)
        {
            lock (gate)
            {
                webRtcReleases.Add((track, Version.Parse(version)));
            }
        }

        private Version LatestWebRtc(string track) => webRtcReleases.Where(r => r.Track == track).Select(r => r.Version).Max();

        private void MapWebRtcOnboarding()
        {
            app.MapPost("/api/onboard", async (HttpRequest request, HttpResponse response) =>
            {
                var body = await ReadAsync(request);
                string deviceId = (string)body["deviceId"], siteId = (string)body["siteId"], organizationId = (string)body["organizationId"];
                Version release;
                lock (gate)
                {
                    if (!devices.TryGetValue(deviceId ?? string.Empty, out var device) || (string)device["folder"]?["id"] != siteId)
                    {
                        return Results.NotFound();
                    }

                    release = LatestWebRtc((string)body["track"]);
                    if (release != null)
                    {
                        webRtcInstalled[deviceId] = release;
                    }
                }

                var correlationId = Guid.NewGuid().ToString();
                response.Headers["X-Telvonex-Correlation-Id"] = correlationId;
                var message = release == null ? $"No release on the track {body["track"]}." : $"Installed {release} on {deviceId}.";
                await PublishAsync("webrtc-onboard-service", "updated", organizationId, null, eventType: release == null ? "failed" : "completed", correlationId: correlationId, data: new JsonObject { ["message"] = message });
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });

            app.MapGet("/api/devices/{id}/installedAndAvailableVersion", (string id, string track) =>
            {
                lock (gate)
                {
                    return devices.ContainsKey(id)
                        ? Json(new JsonObject { ["installedVersion"] = webRtcInstalled.GetValueOrDefault(id)?.ToString(), ["availableVersion"] = LatestWebRtc(track)?.ToString() })
                        : Results.NotFound();
                }
            });
        }
    }
}
