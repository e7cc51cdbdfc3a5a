// Stand-in for the cloud service's tokenizer (revoking an access token) and its installation of the
// motion detection (VMD) application on a device (through the device's agent).
namespace CloudService
{
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        /// <summary>The VMD application the service deploys (VMD 4).</summary>
        public const string VmdApplicationId = "143440";

        private void MapTokenizerAndVmd()
        {
            app.MapPost("/revoke", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var token = body?["token"]?.GetValue<string>();
                lock (gate)
                {
                    if (token == null || !tokens.Remove(token))
                    {
                        return Results.BadRequest();
                    }
                }

                return Results.NoContent();
            });

            // The application is deployed through the device's agent, which installs and starts the
            // package for the device's architecture; without an agent that answers, the deploy fails.
            app.MapPost("/device/devices/{id}/applications/vmd", async (string id) =>
            {
                lock (gate)
                {
                    if (!devices.ContainsKey(id))
                    {
                        return Results.NotFound();
                    }
                }

                var architecture = ArchitectureOf(id);
                var result = architecture == null ? null : await RunJobAsync(id, new JsonObject
                {
                    ["type"] = "install",
                    ["downloadUrl"] = new System.Uri(Address, DeploymentPath + "/installers/" + InstallerFile("vmd", architecture)).ToString()
                }, System.TimeSpan.FromSeconds(30));
                var error = result == null ? "The device's agent did not answer." : result["error"]?.GetValue<string>();
                if (error == null)
                {
                    lock (gate)
                    {
                        devices[id]["vmd"] = VmdApplicationId;
                    }
                }

                return Json(new JsonObject
                {
                    ["applicationId"] = VmdApplicationId,
                    ["version"] = "4",
                    ["deployOperation"] = error == null ? "Succeeded" : "Failed",
                    ["deployError"] = error,
                    ["startOperation"] = error == null ? "Succeeded" : "Failed",
                    ["startError"] = error
                });
            });
        }
    }
}
