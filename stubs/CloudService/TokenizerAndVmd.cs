// Stand-in for the cloud service's tokenizer (revoking an access token) and its installation of the
// motion detection (VMD) application on a device.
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

            app.MapPost("/device/devices/{id}/applications/vmd", (string id) =>
            {
                lock (gate)
                {
                    if (!devices.TryGetValue(id, out var device))
                    {
                        return Results.NotFound();
                    }

                    device["vmd"] = VmdApplicationId;
                }

                return Json(new JsonObject
                {
                    ["applicationId"] = VmdApplicationId,
                    ["version"] = "4",
                    ["deployOperation"] = "Succeeded",
                    ["deployError"] = null,
                    ["startOperation"] = "Succeeded",
                    ["startError"] = null
                });
            });
        }
    }
}
