// Stand-in for the cloud service: the GraphQL endpoint of the video management service at
// /vms/graphql, answering the video source queries and mutations of the NorraRia Vms client.
namespace CloudService
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private void MapVideoSources()
        {
            app.MapPost("/vms/graphql", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var query = body["query"]?.GetValue<string>() ?? string.Empty;
                var variables = body["variables"]?.AsObject() ?? new JsonObject();
                var arn = variables["resourceGroupArn"]?.GetValue<string>();
                var videoSourceId = variables["videoSourceId"]?.GetValue<string>();
                lock (gate)
                {
                    var ofArn = videoSources.Values.Where(v => v["arn"]?.GetValue<string>() == arn);
                    // The operation is picked by searching the query text for fixed spellings,
                    // such as the space in "device (", and each answer carries fixed fields
                    // whatever the query selects, while a GraphQL server returns just the fields
                    // the query selects.
                    if (query.Contains("createVideoSource("))
                    {
                        var input = variables["videoSourceDto"].AsObject();
                        var id = NewId("videosource");
                        videoSources[id] = new JsonObject
                        {
                            ["id"] = id,
                            ["originalId"] = id,
                            ["name"] = Copy(input["name"]),
                            ["arn"] = arn,
                            ["device"] = new JsonObject { ["id"] = Copy(input["deviceId"]) },
                            ["index"] = Copy(input["index"])
                        };
                        return Data("createVideoSource", new JsonObject { ["id"] = id, ["success"] = true });
                    }

                    if (query.Contains("deleteVideoSource("))
                    {
                        return Data("deleteVideoSource", new JsonObject { ["success"] = ofArn.Any(v => v["id"].GetValue<string>() == videoSourceId) && videoSources.Remove(videoSourceId) });
                    }

                    if (query.Contains("updateVideoSource("))
                    {
                        var found = ofArn.FirstOrDefault(v => v["id"].GetValue<string>() == videoSourceId);
                        if (found != null)
                        {
                            var input = variables["videoSourceDto"].AsObject();
                            found["name"] = Copy(input["name"]);
                            found["index"] = Copy(input["index"]);
                        }

                        return Data("updateVideoSource", new JsonObject { ["success"] = found != null });
                    }

                    if (query.Contains("device ("))
                    {
                        var deviceId = variables["deviceId"]?.GetValue<string>();
                        var list = ofArn.Where(v => v["device"]["id"]?.GetValue<string>() == deviceId).Select(Copy).ToArray();
                        return Data("device", new JsonObject { ["id"] = deviceId, ["videoSources"] = new JsonArray(list) });
                    }

                    if (query.Contains("videoSources ("))
                    {
                        var edges = ofArn.Select(v => (JsonNode)new JsonObject { ["node"] = Copy(v) }).ToArray();
                        return Data("videoSources", new JsonObject { ["edges"] = new JsonArray(edges) });
                    }

                    return Json(new JsonObject { ["errors"] = new JsonArray(new JsonObject { ["message"] = "Unknown operation." }) });
                }
            });
        }

        private static IResult Data(string field, JsonNode value) => Json(new JsonObject { ["data"] = new JsonObject { [field] = value } });
    }
}
