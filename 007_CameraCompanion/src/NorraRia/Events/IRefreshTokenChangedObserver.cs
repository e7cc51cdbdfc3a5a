using System;
using System.Reactive.Subjects;
using CameraCompanion.NorraRia.Events.Notifications;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IRefreshTokenChangedObserver
    {
        void Notify(RefreshTokenChangedState state);
    }
}
