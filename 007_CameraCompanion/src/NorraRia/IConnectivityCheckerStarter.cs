using Telvonex.Core.DependencyInjection;
using global::Common.Mediating;
using CameraCompanion.NorraRia.Users;
using System;

namespace CameraCompanion.NorraRia
{
    internal interface IConnectivityCheckerStarter : IDisposable
    {
        void Start();
    }
}
