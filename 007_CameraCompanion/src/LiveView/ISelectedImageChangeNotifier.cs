/*
 * Publishes selected-image changes as an observable stream of notifications.
 */
using System;
using CameraCompanion.LiveView.Private;

namespace CameraCompanion.LiveView
{
    internal interface ISelectedImageChangeNotifier
    {
        IObservable<SelectedImageChangeNotification> SelectedImageChanged { get; }
    }
}
