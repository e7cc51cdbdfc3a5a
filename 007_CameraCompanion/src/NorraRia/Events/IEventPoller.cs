using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using NorraRia.Common.Delay;
using NorraRia.Common.Net;
using NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IEventPoller
    {
        Task StartAsync(CancellationToken ct);
    }
}
