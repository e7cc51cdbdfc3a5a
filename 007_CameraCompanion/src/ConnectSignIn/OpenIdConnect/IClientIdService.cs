using System;
using CameraCompanion.Settings;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
    internal interface IClientIdService
    {
        string ClientId { get; }
    }
}
