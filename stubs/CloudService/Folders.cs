// Stand-in for the cloud service: folders (sites), their roles, their in-device diagnostics opt-in, and organizations; like every
// change, a change of a user's roles in a folder is published (a role event).
namespace CloudService
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private void MapFolders()
        {
            app.MapGet("/folder/folders", () =>
            {
                lock (gate)
                {
                    return Json(new JsonArray(folders.Values.Select(Copy).ToArray()));
                }
            });

            app.MapPost("/folder/folders", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var organizationId = body["parent"]?["id"]?.GetValue<string>();
                var folder = new JsonObject
                {
                    ["id"] = NewId("folder"),
                    ["name"] = body["name"]?.GetValue<string>(),
                    ["parent"] = Reference(organizationId),
                    ["attributes"] = Copy(body["attributes"]) ?? new JsonArray()
                };
                lock (gate)
                {
                    if (organizationId != null && !organizations.ContainsKey(organizationId))
                    {
                        return Results.NotFound();
                    }

                    folders[folder["id"].GetValue<string>()] = folder;
                    folderRoles[folder["id"].GetValue<string>()] = new() { (UserId, AdministratorRoleId) };
                }

                // A folder event names what happened in its event type, which is what the program reads of it.
                await PublishAsync("folder", "created", organizationId, FolderData(folder), eventType: "created");
                return Json(folder, StatusCodes.Status201Created);
            });

            app.MapGet("/folder/folders/{id}", (string id) =>
            {
                lock (gate)
                {
                    return folders.TryGetValue(id, out var folder) ? Json(Copy(folder)) : Results.NotFound();
                }
            });

            app.MapPost("/folder/folders/{id}", async (string id, HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                JsonObject folder, before;
                bool renamed;
                lock (gate)
                {
                    if (!folders.TryGetValue(id, out folder))
                    {
                        return Results.NotFound();
                    }

                    before = FolderData(folder);
                    renamed = folder["name"]?.GetValue<string>() != body["name"]?.GetValue<string>();
                    folder["name"] = body["name"]?.GetValue<string>();
                    folder["attributes"] = Copy(body["attributes"]) ?? new JsonArray();
                }

                await PublishAsync("folder", "updated", folder["parent"]?["id"]?.GetValue<string>(), FolderData(folder), before, renamed ? "renamed" : null);
                return Json(Copy(folder));
            });

            app.MapDelete("/folder/folders/{id}", async (string id) =>
            {
                JsonObject folder;
                lock (gate)
                {
                    if (!folders.Remove(id, out folder))
                    {
                        return Results.NotFound();
                    }

                    optedInFolders.Remove(id);
                }

                await PublishAsync("folder", "deleted", folder["parent"]?["id"]?.GetValue<string>(), null, FolderData(folder), eventType: "deleted");
                return Results.NoContent();
            });

            // Behind InDeviceDiagnosticsServiceAddress: whether a folder's devices send diagnostics
            // (PUT turns it on, DELETE off).
            app.MapGet("/sites/{id}/optin", (string id) =>
            {
                lock (gate)
                {
                    return folders.ContainsKey(id) ? Json(new JsonObject { ["hasOptin"] = optedInFolders.Contains(id) }) : Results.NotFound();
                }
            });

            app.MapMethods("/sites/{id}/optin", new[] { HttpMethods.Put, HttpMethods.Delete }, (string id, HttpRequest request) =>
            {
                lock (gate)
                {
                    if (!folders.ContainsKey(id))
                    {
                        return Results.NotFound();
                    }

                    if (HttpMethods.IsPut(request.Method))
                    {
                        optedInFolders.Add(id);
                    }
                    else
                    {
                        optedInFolders.Remove(id);
                    }

                    return Results.NoContent();
                }
            });

            app.MapGet("/folder/roles", () => Json(new JsonArray(PredefinedRoles.Select(r => (JsonNode)Role(r.Key)).ToArray())));

            app.MapGet("/folder/folders/{id}/roles", (string id) =>
            {
                lock (gate)
                {
                    return folderRoles.TryGetValue(id, out var roles)
                        ? Json(new JsonArray(roles.Where(r => r.UserId == UserId).Select(r => (JsonNode)Role(r.RoleId)).ToArray()))
                        : Results.NotFound();
                }
            });

            app.MapPost("/folder/folders/{id}/users/{userId}/roles", async (string id, string userId, HttpRequest request) =>
            {
                var roleId = (await ReadAsync(request))["id"]?.GetValue<string>();
                JsonObject before;
                lock (gate)
                {
                    if (!folderRoles.TryGetValue(id, out var roles) || !users.ContainsKey(userId) || !PredefinedRoles.ContainsKey(roleId))
                    {
                        return Results.NotFound();
                    }

                    before = UserRoles(id, userId);
                    if (!roles.Contains((userId, roleId)))
                    {
                        roles.Add((userId, roleId));
                    }
                }

                await PublishRolesAsync("roleCreated", id, userId, before);
                return Results.StatusCode(StatusCodes.Status201Created);
            });

            app.MapDelete("/folder/folders/{id}/users/{userId}/roles/{roleId}", async (string id, string userId, string roleId) =>
            {
                JsonObject before;
                lock (gate)
                {
                    before = UserRoles(id, userId);
                    if (!folderRoles.TryGetValue(id, out var roles) || !roles.Remove((userId, roleId)))
                    {
                        return Results.NotFound();
                    }
                }

                await PublishRolesAsync("roleDeleted", id, userId, before);
                return Results.NoContent();
            });

            app.MapGet("/folder/organizations/{id}/folders", (string id) =>
            {
                lock (gate)
                {
                    return Json(new JsonArray(folders.Values.Where(f => f["parent"]?["id"]?.GetValue<string>() == id).Select(Copy).ToArray()));
                }
            });

            app.MapPost("/folder/organizations", async (HttpRequest request) =>
            {
                var organization = new JsonObject { ["name"] = (await ReadAsync(request))["name"]?.GetValue<string>(), ["organizationId"] = NewId("organization") };
                lock (gate)
                {
                    organizations[organization["organizationId"].GetValue<string>()] = organization;
                }

                return Json(Copy(organization), StatusCodes.Status201Created);
            });

            app.MapDelete("/folder/organizations/{id}", (string id) =>
            {
                lock (gate)
                {
                    return organizations.Remove(id) ? Results.NoContent() : Results.NotFound();
                }
            });
        }

        /// <summary>The ids of a user's roles in a folder, as a role event carries them.</summary>
        private JsonObject UserRoles(string folderId, string userId) =>
            new JsonObject { ["roles"] = new JsonArray(folderRoles.GetValueOrDefault(folderId, new List<(string UserId, string RoleId)>()).Where(r => r.UserId == userId).Select(r => (JsonNode)r.RoleId).ToArray()) };

        /// <summary>A change of a user's roles in a folder (a site): the role event with the roles before and now.</summary>
        private Task PublishRolesAsync(string eventType, string folderId, string userId, JsonObject before)
        {
            JsonObject current;
            string organizationId;
            lock (gate)
            {
                current = UserRoles(folderId, userId);
                organizationId = folders[folderId]["parent"]?["id"]?.GetValue<string>();
            }

            var fields = new JsonObject { ["siteId"] = folderId, ["permissionUsers"] = new JsonArray(userId) };
            return PublishAsync("role", "updated", organizationId, current, before, eventType, fields: fields);
        }

        private static JsonObject Role(string roleId) => new JsonObject { ["id"] = roleId, ["name"] = PredefinedRoles[roleId] };

        private static JsonObject FolderData(JsonObject folder) =>
            new JsonObject { ["folder"] = new JsonObject { ["id"] = Copy(folder["id"]), ["attributes"] = Copy(folder["attributes"]) } };
    }
}
