using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Users;
using Common;
using Common.Mediating;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IEventPollerStarter
    {
        void Start();
    }
}
