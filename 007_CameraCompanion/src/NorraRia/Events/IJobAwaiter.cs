using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using NorraRia.Event;
using NorraRia.Event.Operation;
using NorraRia.Event.WebRtcOnboarding;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.SignIn.Subscriptions;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IJobAwaiter
    {
        Task<JobCompletionStatus> WaitAsync(string id, TimeSpan timeout);
    }
}
