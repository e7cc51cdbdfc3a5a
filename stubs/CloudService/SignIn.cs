// Stand-in for the cloud's sign-in service (the identity provider, not rebuilt), in plain form: the
// authorization endpoint signs the user in at once and redirects to the client's callback with a
// code; the token endpoint gives an access token (one the other services accept) and a refresh token
// for a code with the verifier of its PKCE challenge, or for a refresh token, each usable once; the
// revocation endpoint withdraws a refresh token.
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public sealed partial class CloudServiceStandIn
    {
        private const string SignInPath = "/oauth2";

        private readonly Dictionary<string, (string ClientId, string RedirectUri, string Challenge)> codes = new Dictionary<string, (string, string, string)>();
        private readonly HashSet<string> refreshTokens = new HashSet<string>();

        /// <summary>The sign-in's authorization, token and revocation endpoints.</summary>
        public string AuthorizationEndpoint => Address + "oauth2/authorize";

        public string TokenEndpoint => Address + "oauth2/token";

        public string RevocationEndpoint => Address + "oauth2/revoke";

        private void MapSignIn()
        {
            app.MapGet(SignInPath + "/authorize", (HttpRequest request) =>
            {
                var query = request.Query;
                if (query["response_type"] != "code" || query["code_challenge_method"] != "S256" || string.IsNullOrEmpty(query["redirect_uri"]))
                {
                    return Results.BadRequest();
                }

                var code = Guid.NewGuid().ToString("N");
                lock (gate)
                {
                    codes[code] = (query["client_id"], query["redirect_uri"], query["code_challenge"]);
                }

                string redirectUri = query["redirect_uri"];
                var separator = redirectUri.Contains('?') ? "&" : "?";
                return Results.Redirect($"{redirectUri}{separator}code={code}&state={Uri.EscapeDataString(query["state"].ToString())}");
            });

            app.MapPost(SignInPath + "/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                bool granted;
                lock (gate)
                {
                    granted = form["grant_type"] == "authorization_code"
                        ? codes.Remove(form["code"], out var issued) && issued.ClientId == form["client_id"] && issued.RedirectUri == form["redirect_uri"]
                            && issued.Challenge == Challenge(form["code_verifier"])
                        : form["grant_type"] == "refresh_token" && refreshTokens.Remove(form["refresh_token"]);
                }

                if (!granted)
                {
                    return Json(new JsonObject { ["error"] = "invalid_grant" }, StatusCodes.Status400BadRequest);
                }

                var refreshToken = Guid.NewGuid().ToString("N");
                lock (gate)
                {
                    refreshTokens.Add(refreshToken);
                }

                return Json(new JsonObject
                {
                    ["access_token"] = IssueToken(),
                    ["refresh_token"] = refreshToken,
                    ["expires_in"] = 3600,
                    ["scope"] = "openid profile email",
                    ["token_type"] = "Bearer",
                });
            });

            // As a revocation endpoint does, it answers alike whether the token was known or not.
            app.MapPost(SignInPath + "/revoke", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                lock (gate)
                {
                    refreshTokens.Remove(form["token"].ToString());
                }

                return Results.Ok();
            });
        }

        private static string Challenge(string verifier)
        {
            var hash = SHA256.HashData(Encoding.ASCII.GetBytes(verifier ?? string.Empty));
            return Convert.ToBase64String(hash).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
