// Stand-in for the cloud service: the signed-in user, contacts, and invitations to folders.
namespace CloudService
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private void MapUsers()
        {
            app.MapGet("/user/users/self", () =>
            {
                lock (gate)
                {
                    return Json(Copy(users[UserId]));
                }
            });

            app.MapGet("/user/users/self/contacts", () =>
            {
                lock (gate)
                {
                    return Json(new JsonArray(users.Values.Where(u => u["hid"].GetValue<string>() != UserId).Select(Copy).ToArray()));
                }
            });

            app.MapGet("/user/folders/{id}/collaborators", (string id) =>
            {
                lock (gate)
                {
                    if (!folderRoles.TryGetValue(id, out var roles))
                    {
                        return Results.NotFound();
                    }

                    var collaborators = roles.GroupBy(r => r.UserId).Select(g =>
                    {
                        var user = (JsonObject)Copy(users[g.Key]);
                        user["roles"] = new JsonArray(g.Select(r => (JsonNode)Role(r.RoleId)).ToArray());
                        return (JsonNode)user;
                    });
                    return Json(new JsonArray(collaborators.ToArray()));
                }
            });

            app.MapPost("/user/folders/{id}/invites", async (string id, HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var email = body["email"]?.GetValue<string>();
                var roleIds = body["roleIds"]?.AsArray().Select(r => r["id"].GetValue<string>()).ToList();
                JsonObject user;
                lock (gate)
                {
                    if (!folderRoles.TryGetValue(id, out var roles))
                    {
                        return Results.NotFound();
                    }

                    if (string.IsNullOrWhiteSpace(email) || roleIds == null || roleIds.Any(r => !PredefinedRoles.ContainsKey(r)))
                    {
                        return Results.BadRequest();
                    }

                    user = users.Values.FirstOrDefault(u => u["email"].GetValue<string>() == email);
                    if (user == null)
                    {
                        user = new JsonObject { ["hid"] = NewId("user"), ["email"] = email, ["isPending"] = true };
                        users[user["hid"].GetValue<string>()] = user;
                    }

                    roles.AddRange(roleIds.Select(r => (user["hid"].GetValue<string>(), r)));
                }

                await PublishAsync("collaborator", "created", null, new JsonObject { ["collaborator"] = new JsonObject { ["folder"] = Reference(id) } });
                return Json(Copy(user), StatusCodes.Status201Created);
            });

            app.MapDelete("/user/organizations/{organizationId}/users/{userId}", (string organizationId, string userId) =>
            {
                lock (gate)
                {
                    if (!organizations.ContainsKey(organizationId) || userId == UserId || !users.Remove(userId))
                    {
                        return Results.NotFound();
                    }

                    foreach (var roles in folderRoles.Values)
                    {
                        roles.RemoveAll(r => r.UserId == userId);
                    }

                    return Results.NoContent();
                }
            });
        }
    }
}
