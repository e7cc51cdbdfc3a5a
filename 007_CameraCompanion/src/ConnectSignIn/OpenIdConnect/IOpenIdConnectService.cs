using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service;
using CameraCompanion.ConnectSignIn.Private;
using CameraCompanion.Telemetry;
using Common.Telemetry;
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;
using Polly.Wrap;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
    internal interface IOpenIdConnectService
    {
        AuthenticationRequest CreateAuthenticationRequest();

        Task<ServiceResponse<TokenResponse>> GetAccessTokenAsync(string code, string codeVerifier, CancellationToken ct);

        Task<RefreshResponse> RefreshAccessTokenAsync(string refreshToken, CancellationToken ct);

        Task<bool> RevokeRefreshTokenAsync(string refreshToken, CancellationToken ct);
    }
}
