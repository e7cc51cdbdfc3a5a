using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Users;
using Common;
using Common.Mediating;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IEventStreamListenerStarter
    {
        void Start();
    }
}
