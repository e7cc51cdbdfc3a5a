using System;
using System.Reactive.Subjects;
using System.Timers;
using Telvonex.Core.DependencyInjection;
using Microsoft.Win32;

namespace CameraCompanion.Common.Utility
{
    internal interface IMidnightNotifier
    {
        IObservable<MidnightNotification> MidnightOccured { get; }
    }
}
