/*
 * Disposable event list view model that publishes its state changes and unseen event count updates
 * as observables for subscribers.
 */
using System;
using System.Net.NetworkInformation;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Common;
using CameraCompanion.EventList.Private;
using Common;

namespace CameraCompanion.EventList
{
    interface IEventListViewModel : IViewModelBase, IDisposable
    {
        IObservable<EventListStateNotification> EventListStateChanged { get; }
        IObservable<EventListUnseenEventCountNotification> EventListUnseenEventCountUpdated { get; }
    }
}
